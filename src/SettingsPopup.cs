/*
 * Fills the settings popup with the app version, social sign-in status and audio toggles, and
 * handles its buttons. Social connect either signs in through the authentication system or goes
 * straight to CheckLink. CheckLink asks the server whether the social id is linked, and only when
 * the server says no link exists does it send an update-link call. Accepting the success popup of
 * that call restarts the game. Each audio checkbox flips the mute state of one MusicSystem
 * category and is redrawn from that state.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Audio;
using Zaltanix.Core.Game.Authentication;
using Zaltanix.Core.Game.Utils;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.user;
using zaltanix.kernel;
using zaltanix.ui;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.idlechoco
{
  public class SettingsPopup : IdleChocoBasicPopup
  {
    public Image socialIcon;
    public TextMeshProUGUI socialDescriptionLabel;
    public CheckboxButton socialConnectButton;
    public TextMeshProUGUI versionLabel;
    public CheckboxButton musicCheckbox;
    public CheckboxButton sfxCheckbox;
    [Inject]
    private GameSettings _gameSettings;
    [Inject(Id = "localplayer")]
    private UserModel _userModel;
    [Inject]
    private IAuthenticationSystem _authenticateSystem;
    [Inject]
    private CallFactory _callFactory;
    [Inject]
    private MenuProvider _menuProvider;
    [Inject]
    private RestartManager _restartManager;
    [Inject]
    private IAssetProvider _assetProvider;
    [Inject]
    private MusicSystem _musicSystem;
    [Inject]
    private ColorLibrary _colorLibrary;
    [Inject]
    private GameStaticModel _gameStaticModel;
    [Inject]
    private DiContainer _zenject;
    [Inject]
    private GameController _gameController;
    [Inject]
    private FarmSystem _farmSystem;
    [Inject]
    private CharacterSystem _characterSystem;
    /// <summary>
    /// Read from the color library on the first open only and then shared by every instance through
    /// the static flag.
    /// </summary>
    private static Color _authenticatedColor;
    private static Color _notAuthenticatedColor;
    private static bool _isStaticInitialized;

    public void OnInAnimationStart()
    {
      if (!SettingsPopup._isStaticInitialized)
      {
        SettingsPopup._authenticatedColor = this._colorLibrary.GetAssociatedColor("androidAuthenticatedColor");
        SettingsPopup._notAuthenticatedColor = this._colorLibrary.GetAssociatedColor("androidNotAuthenticatedColor");
        SettingsPopup._isStaticInitialized = true;
      }
      this.versionLabel.text = "v" + this._gameSettings.APP_VERSION;
      this.socialIcon.sprite = this._assetProvider.ProvideResourceByName<Sprite>("icon_google_play");
      this.socialDescriptionLabel.text = Language.Get("UI_SETTINGS_POPUP_ANDROID_DESC", "UI");
      this.socialConnectButton.Show();
      this.musicCheckbox.Show();
      this.sfxCheckbox.Show();
      // The sfx checkbox is bound to the AMBIENCE category, both here and in OnSfxCheckboxClick.
      this.RefreshSocialStatus();
      this.RefreshCheckbox(this.musicCheckbox, AudioSystem.ECategory.MUSIC);
      this.RefreshCheckbox(this.sfxCheckbox, AudioSystem.ECategory.AMBIENCE);
    }

    private void RefreshSocialStatus()
    {
      // The connect button shows as selected exactly when the user is signed in, and the icon is
      // tinted to match.
      if (this._authenticateSystem.IsAuthenticated())
      {
        this.socialIcon.color = SettingsPopup._authenticatedColor;
        this.socialConnectButton.Select();
      }
      else
      {
        this.socialIcon.color = SettingsPopup._notAuthenticatedColor;
        this.socialConnectButton.Deselect();
      }
    }

    public void OnSocialConnectedButtonClick()
    {
      this.OnSocialConnectButtonClick();
    }

    public void OnSocialConnectButtonClick()
    {
      // A non-null user id counts as signed in, so the link check runs without authenticating
      // again.
      if (this._authenticateSystem.GetUserId() != null)
      {
        this.CheckLink();
      }
      else
      {
        this._authenticateSystem.Authenticate(id =>
        {
          // After sign-in succeeds, the "HasBeenAuthenticated" flag is stored, the status is
          // redrawn and the link check runs; a sign-in error is only logged.
          PlayerPrefsX.SetBool("HasBeenAuthenticated", true);
          this.RefreshSocialStatus();
          this.CheckLink();
        }, error => Debug.LogError("OnSocialConnectButtonClick Authenticate error: " + error));
      }
    }

    public void CheckLink()
    {
      CallCheckLink call = this._callFactory.Create<CallCheckLink>();
      call.id = this._authenticateSystem.GetUserId();
      // A successful check means the social id is already linked, so only an info popup with no
      // accept action is shown.
      call.Call(reply =>
      {
        LabelPopup labelPopup = this._menuProvider.GetMenuNow<LabelPopup>("LabelPopup");
        labelPopup.SetTitleText(Language.Get("UI_LABEL_POPUP_TITLE"));
        labelPopup.SetDescriptionText(Language.Get("UI_SETTINGS_ALREADY_LINKED_MESSAGE"));
        labelPopup.SetAcceptButtonCallback(null);
        labelPopup.Show();
      }, reply =>
      {
        // Only the "link does not exist" error goes on to create a link; any other error code
        // returns without showing anything.
        if (reply.errorCode != ErrorCodes.SocialNetworkLinkDoesNotExist)
          return;
        // The link joins the local user id with the social id and network name of the
        // authentication system.
        CallUpdateLink linkCall = this._callFactory.Create<CallUpdateLink>();
        linkCall.idUser = this._userModel.id_user;
        linkCall.id = this._authenticateSystem.GetUserId();
        linkCall.socialNetwork = this._authenticateSystem.SocialNetworkName;
        linkCall.Call(linkReply =>
        {
          LabelPopup labelPopup = this._menuProvider.GetMenuNow<LabelPopup>("LabelPopup");
          labelPopup.SetTitleText(Language.Get("UI_LABEL_POPUP_TITLE"));
          labelPopup.SetDescriptionText(Language.Get("UI_SETTINGS_SUCCESS_LINKED_MESSAGE"));
          // Accepting the success popup restarts through RestartManager.
          labelPopup.SetAcceptButtonCallback(() =>
          {
            this._restartManager.Restart();
          });
          labelPopup.Show();
        }, linkReply =>
        {
          LabelPopup labelPopup = this._menuProvider.GetMenuNow<LabelPopup>("LabelPopup");
          labelPopup.SetTitleText(Language.Get("UI_LABEL_POPUP_TITLE"));
          // The failure message puts the update call's error code into its {0}.
          labelPopup.SetDescriptionText(string.Format(Language.Get("UI_SETTINGS_FAIL_LINKED_MESSAGE"), linkCall.errorCode.ToString()));
          labelPopup.SetAcceptButtonCallback(null);
          labelPopup.Show();
        });
      });
    }

    public void OnContactButtonClick()
    {
      string address = "support@studio.example";
      string subject = this.EscapeURL("Idle Cooking Tycoon: Tap Chef, support");
      // The body lists user id, nick, platform, device model and app version on separate lines,
      // ends with a dashed separator, and is escaped before it goes into the URL.
      string body = this.EscapeURL("User id: " + this._userModel.Id + "\n Nick: " + this._userModel.nick + "\n Platform: " + Application.platform + "\n Device: " + SystemInfo.deviceModel + "\n Version: " + Application.version + "\n-----------------------------------------------------\n");
      Application.OpenURL("mailto:" + address + "?subject=" + subject + "&body=" + body);
    }

    private string EscapeURL(string url)
    {
      return WWW.EscapeURL(url).Replace("+", "%20");
    }

    public void OnMusicCheckboxClick()
    {
      this.ToggleCheckbox(this.musicCheckbox, AudioSystem.ECategory.MUSIC);
    }

    public void OnSfxCheckboxClick()
    {
      this.ToggleCheckbox(this.sfxCheckbox, AudioSystem.ECategory.AMBIENCE);
    }

    public void OnInfoButtoClick()
    {
      StatsPopup statsPopup = this._menuProvider.GetMenuNow<StatsPopup>("StatsPopup");
      statsPopup.Show();
    }

    /// <summary>
    /// Returns the mute state before the toggle, so true means the category was muted and is now
    /// unmuted.
    /// </summary>
    private bool ToggleCheckbox(CheckboxButton soundCheckbox, AudioSystem.ECategory category)
    {
      bool wasMuted = this._musicSystem.IsMute(category);
      if (wasMuted)
        this._musicSystem.Unmute(category);
      else
        this._musicSystem.Mute(category);
      this.RefreshCheckbox(soundCheckbox, category);
      return wasMuted;
    }

    /// <summary>
    /// A selected checkbox means the category is audible; a muted category deselects it.
    /// </summary>
    private void RefreshCheckbox(CheckboxButton soundCheckbox, AudioSystem.ECategory category)
    {
      bool isMuted = this._musicSystem.IsMute(category);
      if (isMuted)
        soundCheckbox.Deselect();
      else
        soundCheckbox.Select();
    }

    public void OnRestorePurchasesButtonClick()
    {
      LabelPopup labelPopup = this._menuProvider.GetMenuNow<LabelPopup>("LabelPopup");
      labelPopup.SetTitleText(Language.Get("UI_LABEL_POPUP_TITLE"));
      labelPopup.SetDescriptionText(Language.Get("UI_RESTORE_PURCHASES_SUCCESS_DESC"));
      labelPopup.Show();
    }

    public void OnOutAnimationStart()
    {
      this.UnsubscribeAppStorePurchase();
    }

    private void UnsubscribeAppStorePurchase()
    {
    }

    private void OnPurchaseSuccess(string sku)
    {
      string inAppId = this._gameStaticModel.GetInAppBySku(sku).id;
      CallClaimInapp zenject = this._zenject.Resolve<CallClaimInapp>();
      zenject.inApp = inAppId;
      zenject.Call((Action<CallBase>) (callObject =>
      {
        this._gameController.RefreshPremiumResearches();
        if (inAppId == "research_pure_water")
        {
          for (int index = 0; index < this._farmSystem.modelManager.models.Count; ++index)
          {
            FarmModel model = this._farmSystem.modelManager.models[index];
            this._farmSystem.RefreshResearch(model, ResearchStaticModel.eResearchType.FRUIT_VALUE_MULT_IT);
          }
        }
        if (inAppId == "chef_1")
        {
          FarmModel model = this._farmSystem.modelManager.models[0];
          this._farmSystem.RefreshResearch(model, ResearchStaticModel.eResearchType.FRUITS_MULT);
          this._characterSystem.CreateChef(model, 0, 0);
        }
        if (inAppId == "chef_2")
        {
          FarmModel model = this._farmSystem.modelManager.models[0];
          this._farmSystem.RefreshResearch(model, ResearchStaticModel.eResearchType.PLANTS_PER_MIN_MULT);
          this._characterSystem.CreateChef(model, 0, 1);
        }
        if (!(inAppId == "chef_3"))
          return;
        FarmModel model1 = this._farmSystem.modelManager.models[0];
        this._farmSystem.RefreshResearch(model1, ResearchStaticModel.eResearchType.FRUIT_VALUE_MULT);
        this._characterSystem.CreateChef(model1, 0, 2);
      }), (Action<CallBase>) (callObject => {}));
    }
  }
}
