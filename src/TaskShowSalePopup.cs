/*
 * Startup task that waits for the main menu to be visible and then, at most once per session,
 * shows the first sale whose time window contains the current server time. Nothing is shown during
 * tutorials or offline play. The task completes after the sale popup closes, or at once when those
 * conditions fail.
 */
using System.Collections;
using System.Collections.Generic;
using Zaltanix.Core.Game.Base.Model.Sales;
using zaltanix.coreserver.controllers;
using zaltanix.corebase.user;
using zaltanix.taskmanager;
using Zenject;
using zaltanix.ui;

namespace zaltanix.idlechoco
{
    public class TaskShowSalePopup : Task
    {
        [Inject(Id = "localplayer")] private UserModel _userModel;

        [Inject] private MenuProvider _menuProvider;

        [Inject] private ServerTimeController _serverTimeController;
        
        [Inject(Id = "localplayer")] private GameDynamicModel _gameDynamicModel;


        protected override void DoStart()
        {
            StartCoroutine("ShowSaleAndWait");
        }

        private IEnumerator ShowSaleAndWait()
        {
            MainMenu mainMenu = _menuProvider.GetMenuNow<MainMenu>("MainMenu");
            while (!mainMenu.isVisible)
            {
                yield return null;
            }
            yield return null;

            if (!_userModel.isTutorialRunning && !_userModel.wasMainTutorialShownThisSession && !_userModel.isOffline && !_userModel.wasSaleShownThisSession)
            {
                // The flag is set before any sale is searched, so a session with no active sale
                // never checks again.
                _userModel.wasSaleShownThisSession = true;
                SalePopup salePopup = _menuProvider.GetMenuNow<SalePopup>("SalePopup");

                int serverTime = _serverTimeController.GetServerTimestamp();
                List<SaleDynamicModel> sales = new List<SaleDynamicModel>();
                foreach(string saleId in _gameDynamicModel.Sales)
                {
                    SaleDynamicModel sale = _gameDynamicModel.GetSale(saleId);
                    // The window includes its start and excludes its end: with start 100 and end
                    // 200, times 100 through 199 match.
                    if (serverTime >= sale.start_time && serverTime < sale.end_time)
                    {
                        sales.Add(sale);
                    }
                }
                if(sales.Count > 0)
                {
                    SaleDynamicModel sale = sales[0];
                    // When the first active sale has the id "-", no popup is shown and no later
                    // sale is tried.
                    if(sale.id != "-")
                    {
                        salePopup.SetSaleDynamicModel(sale);
                        salePopup.Show();
                    }
                }

                // Also reached when nothing was shown; the loop then ends as soon as the popup
                // reports it is not visible.
                while (salePopup.isVisible)
                {
                    yield return null;
                }

                Complete();
            }
            else
            {
                Complete();
            }
        }
    }
}
