/*
 * Drives the game from the console in place of the engine's own loop. Main boots a container from
 * a data folder and runs one second of frames. It then reads whitespace-separated commands line by
 * line and dispatches each through Execute. Commands advance time through RunFrames and FrameLoop,
 * inject input through EasyTouch or through reflection on visible objects, run a tutorial action
 * on the main tutorial's FSM, or print the screen's state through Show. The container and the
 * paused flag are static state shared by every command, so Boot must run before any command that
 * resolves a service.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using HedgehogTeam.EasyTouch;
using HutongGames.PlayMaker;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.Core.Game.Utils;
using zaltanix.idlechoco;
using zaltanix.input;
using zaltanix.ui;
using Zenject;

namespace Play
{
    /// <summary>
    /// The console host: plays the engine's part. It boots the game, runs frames at 1/60 s and
    /// reads one command a line from standard input (see the README).
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// One frame's length in seconds. RunFrames turns a requested span into whole frames of
        /// this size, so 0.5 s becomes 30 frames.
        /// </summary>
        public const float FRAME = 1f / 60f;

        /// <summary>
        /// Set by Boot. Click, RunAction and the show command resolve services from it, so they
        /// fail if Boot has not run.
        /// </summary>
        private static DiContainer _container;
        /// <summary>
        /// Host-side copy of the paused state. It makes RunFrames advance only the clock, and it
        /// makes resume do nothing unless pause came first.
        /// </summary>
        private static bool _paused;

        public static void Main(string[] args)
        {
            // The first argument, when given, names the data folder; otherwise a data folder next
            // to the executable is used.
            string dataPath = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "data");
            Boot(dataPath);
            // One second of frames (60) runs after boot, before the first command is read.
            RunFrames(1f);

            string line;
            // The loop ends at end of input, or once a quit command or the game requests quit. The
            // quit flag is checked first, so no further line is read after a quit.
            while (!Application.isQuitRequested && (line = Console.ReadLine()) != null)
            {
                // Runs of spaces collapse, so "tap  Button" gives two parts. A blank line gives
                // none and is skipped.
                string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0) continue;
                try
                {
                    Execute(parts);
                }
                catch (Exception e)
                {
                    // A failing command prints and the loop goes on. Handlers called through
                    // reflection throw a TargetInvocationException, so the inner exception carries
                    // the real message.
                    Console.WriteLine("Error: " + (e.InnerException ?? e).Message);
                }
            }
            // End of input quits the application just as the quit command would.
            if (!Application.isQuitRequested) Application.Quit();
        }

        /// <summary>
        /// Boots the game with that data folder; the host's commands act on this game.
        /// </summary>
        public static DiContainer Boot(string dataPath)
        {
            _container = GameInstaller.Install(dataPath);
            return _container;
        }

        /// <summary>
        /// Steps the game by whole frames, at least one, for the given seconds: 1 s runs 60 frames,
        /// and 0.001 s still runs 1. While paused no frame runs, and the span only advances
        /// FrameLoop's clock.
        /// </summary>
        public static void RunFrames(float seconds)
        {
            if (_paused)
            {
                FrameLoop.AdvanceClock(seconds);
                return;
            }
            int frames = Mathf.Max(1, (int)Math.Round(seconds / FRAME));
            // The loop stops early if a frame requests quit.
            for (int i = 0; i < frames && !Application.isQuitRequested; i++) FrameLoop.RunFrame(FRAME);
        }

        /// <summary>
        /// Dispatches one command by its first word. A missing argument raises
        /// IndexOutOfRangeException and a malformed number raises FormatException; Main prints
        /// both.
        /// </summary>
        private static void Execute(string[] parts)
        {
            switch (parts[0])
            {
                case "wait":
                    // Parsed with the invariant culture, so "0.5" means half a second on any
                    // locale.
                    RunFrames(float.Parse(parts[1], CultureInfo.InvariantCulture));
                    break;
                case "tap":
                    // Taps at the collider's world position, then runs one frame so the tap is
                    // processed before the next command.
                    EasyTouch.RaiseSimpleTap(TapPoint(parts[1]));
                    RunFrames(FRAME);
                    break;
                case "hold":
                    Vector2 point = TapPoint(parts[1]);
                    // The hold presses down once per frame for its duration, so 1 s gives 60
                    // presses, and then releases. It calls FrameLoop directly, with no one-frame
                    // minimum and no check of the paused flag.
                    int frames = (int)Math.Round(float.Parse(parts[2], CultureInfo.InvariantCulture) / FRAME);
                    for (int i = 0; i < frames; i++)
                    {
                        EasyTouch.RaiseTouchDown(point);
                        FrameLoop.RunFrame(FRAME);
                    }
                    EasyTouch.RaiseTouchUp(point);
                    break;
                case "click":
                    // An optional fourth word becomes the handler's single argument.
                    Click(parts[1], parts[2], parts.Length > 3 ? parts[3] : null);
                    break;
                case "action":
                    RunAction(parts);
                    break;
                case "pause":
                    _paused = true;
                    // Both flags are set: the host's flag switches RunFrames to clock-only
                    // advancing, and FrameLoop gets its own paused state.
                    FrameLoop.SetPaused(true);
                    break;
                case "resume":
                    // Only an app that lost focus can regain it.
                    if (!_paused) break;
                    _paused = false;
                    FrameLoop.SetPaused(false);
                    break;
                case "back":
                    // Delivers the back key to its controller, then runs one frame for the game to
                    // react.
                    NativeBackButtonController.OnBackButton();
                    RunFrames(FRAME);
                    break;
                case "show":
                    // Write rather than WriteLine, since Show ends every line itself.
                    Console.Write(Show(_container));
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    throw new ArgumentException("unknown command: " + parts[0]);
            }
        }

        /// <summary>
        /// An active object by name, or by a path of names with '/' from any object.
        /// </summary>
        public static GameObject FindObject(string path)
        {
            string[] names = path.Split('/');
            // Every active transform in the scene is a candidate start, not only roots. Candidates
            // are tried in turn, and the first whose full path resolves to an object active in
            // hierarchy wins; "Menu/Buy" tries each object named Menu.
            foreach (GameObject root in UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject))
            {
                if (root.name != names[0] || !root.activeInHierarchy) continue;
                Transform found = root.transform;
                // Transform.Find follows one child name per step. A missing child ends the walk
                // with null, and the next candidate is tried.
                for (int i = 1; i < names.Length && found != null; i++) found = found.Find(names[i]);
                if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
            }
            // Also reached when every match is inactive in hierarchy.
            throw new ArgumentException("no visible object " + path);
        }

        /// <summary>
        /// The screen point of an object's collider (screen x,y = world x,y).
        /// </summary>
        public static Vector2 TapPoint(string path)
        {
            // Takes the first collider on the object or its children, so the path may name a
            // parent of the collider.
            Collider collider = FindObject(path).GetComponentInChildren<Collider>();
            if (collider == null) throw new ArgumentException("no collider on " + path);
            Vector3 position = collider.transform.position;
            return new Vector2(position.x, position.y);
        }

        /// <summary>
        /// A button press: calls that public handler on a component of the visible object, through
        /// the input module's filter, standing in for the inspector's button wiring.
        /// </summary>
        public static void Click(string path, string methodName, string argument)
        {
            GameObject target = FindObject(path);
            // A click the input module's filter refuses is reported and dropped rather than
            // raised, so a scripted run continues.
            if (!_container.Resolve<FilteredInputModule>().CanClick(target))
            {
                Console.WriteLine("(click ignored: input is filtered)");
                return;
            }
            // Components are searched in their order on the object. The first one with a public
            // instance method of that name and arity handles the click: one parameter when an
            // argument is given, none otherwise. Only the first such overload is considered.
            foreach (Component component in target.GetComponents<Component>())
            {
                MethodInfo method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                    .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (argument == null ? 0 : 1));
                if (method == null) continue;
                // Non-component parameters are converted with the invariant culture, so "2.5"
                // fills a float parameter.
                Type parameterType = argument == null ? null : method.GetParameters()[0].ParameterType;
                // A component parameter (a button passing itself) is given as the path of its object.
                object[] values = argument == null ? new object[0]
                    : typeof(Component).IsAssignableFrom(parameterType) ? new object[] { FindObject(argument).GetComponent(parameterType) }
                    : new[] { Convert.ChangeType(argument, parameterType, CultureInfo.InvariantCulture) };
                method.Invoke(component, values);
                return;
            }
            throw new ArgumentException("no handler " + methodName + " on " + path);
        }

        /// <summary>
        /// Runs one tutorial action on the main tutorial controller, its fields set from FIELD=VALUE
        /// (parts as the host reads them: "action", ACTION, FIELD=VALUE...).
        /// </summary>
        public static void RunAction(string[] parts)
        {
            // The action class is looked up by name in the game's assembly and namespace: "action
            // X" resolves zaltanix.idlechoco.X, which must derive from FsmStateAction.
            Type type = typeof(GameController).Assembly.GetType("zaltanix.idlechoco." + parts[1]);
            if (type == null || !typeof(FsmStateAction).IsAssignableFrom(type))
                throw new ArgumentException("no action " + parts[1]);
            FsmStateAction action = (FsmStateAction)Activator.CreateInstance(type);
            // Defaults are set before the given pairs are read, so any pair overwrites its
            // default.
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // As PlayMaker's own data would be: an FsmString or FsmInt with an empty value where none is given.
                if (field.FieldType == typeof(FsmString)) field.SetValue(action, (FsmString)"");
                if (field.FieldType == typeof(FsmInt)) field.SetValue(action, (FsmInt)0);
            }
            // Pairs start at the third part. Each splits at its first '=', so a value may itself
            // contain '='; a part without '=' fails when its value is read.
            for (int i = 2; i < parts.Length; i++)
            {
                string[] pair = parts[i].Split('=', 2);
                FieldInfo field = type.GetField(pair[0], BindingFlags.Public | BindingFlags.Instance)
                    ?? throw new ArgumentException("no field " + pair[0] + " on " + parts[1]);
                field.SetValue(action, ParseValue(field.FieldType, pair[1]));
            }
            GameObject owner = _container.Resolve<GameController>().mainTutorial.gameObject;
            // The tutorial's object gets a PlayMakerFSM on first use, and later actions reuse it.
            PlayMakerFSM fsm = owner.GetComponent<PlayMakerFSM>() ?? owner.AddComponent<PlayMakerFSM>();
            fsm.Run(action);
        }

        /// <summary>
        /// Converts text to a field's type. FsmString takes the text as it is and FsmInt takes an
        /// integer. Vector3 and FsmVector3 take comma-separated x,y,z such as "1,2.5,0"; fewer than
        /// three throw and extras are ignored. Enums go by member name, and anything else goes
        /// through Convert.ChangeType with the invariant culture.
        /// </summary>
        private static object ParseValue(Type type, string text)
        {
            if (type == typeof(FsmString)) return (FsmString)text;
            if (type == typeof(FsmInt)) return (FsmInt)int.Parse(text, CultureInfo.InvariantCulture);
            if (type == typeof(FsmVector3) || type == typeof(Vector3))
            {
                float[] v = text.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                Vector3 vector = new Vector3(v[0], v[1], v[2]);
                // The result is boxed as the field's exact type, because FieldInfo.SetValue
                // applies no implicit conversion to FsmVector3.
                return type == typeof(Vector3) ? (object)vector : (FsmVector3)vector;
            }
            if (type.IsEnum) return Enum.Parse(type, text);
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Whether the farm's kitchen (the cooking controller under its first crop) shows its alert.
        /// </summary>
        private static bool KitchenAlert(GameController gameController, FarmModel farm)
        {
            // Before the map exists there is no kitchen to show an alert.
            if (gameController.mapController == null) return false;
            // Takes the map farm at the model's type index and searches its first crop, inactive
            // children included; false when no kitchen is found.
            CookingController kitchen = gameController.mapController.farms[farm.staticModel.type_index].crops[0]
                .cropTransform.GetComponentInChildren<CookingController>(true);
            return kitchen != null && kitchen.alert.activeSelf;
        }

        /// <summary>
        /// What the screen holds: each visible menu with its active texts, the money, and on the
        /// map each farm's plants and its staff with their current action.
        /// </summary>
        public static string Show(DiContainer container)
        {
            StringBuilder text = new StringBuilder();
            // Only visible menus appear, in the menu provider's order. Each lists its non-empty
            // texts and its checkboxes, plus extras for the dialog, goal and main menus.
            foreach (BasicMenu menu in container.Resolve<MenuProvider>().menus.Where(m => m.isVisible))
            {
                text.AppendLine("[" + menu.name + "]");
                foreach (TMP_Text label in menu.GetComponentsInChildren<TMP_Text>())
                {
                    if (!string.IsNullOrEmpty(label.text)) text.AppendLine("  " + label.name + ": " + label.text);
                }
                foreach (CheckboxButton checkbox in menu.GetComponentsInChildren<CheckboxButton>())
                {
                    text.AppendLine("  " + checkbox.name + ": " + (checkbox.isSelected ? "checked" : "unchecked"));
                }
                TutorialDialogMenu dialogMenu = menu as TutorialDialogMenu;
                if (dialogMenu != null)
                {
                    // Only active face images that have a sprite are listed, each by its sprite's
                    // name.
                    foreach (Image face in dialogMenu.faceImages.Where(f => f.gameObject.activeSelf && f.sprite != null))
                        text.AppendLine("  " + face.name + ": " + face.sprite.name);
                }
                TutorialGoalMenu goalMenu = menu as TutorialGoalMenu;
                if (goalMenu != null) text.AppendLine("  " + goalMenu.slider.name + ": " + Number(goalMenu.slider.value));
                MainMenu mainMenu = menu as MainMenu;
                if (mainMenu != null)
                {
                    // Social state is read from the button icon's colour: it counts as connected
                    // only when the icon equals the library's connected colour exactly.
                    bool connected = mainMenu.googlePlayButton.icon.color.Equals(
                        container.Resolve<ColorLibrary>().GetAssociatedColor("googlePlayButtonConnected"));
                    text.AppendLine("  social: " + (connected ? "connected" : "not connected"));
                }
            }
            GameController gameController = container.Resolve<GameController>();
            // With no game model loaded, the output holds menus only.
            if (gameController.model != null)
            {
                // Money prints with at most two decimals, so 1234.5 prints as "1234.5" and 3 as
                // "3".
                text.AppendLine("money: " + gameController.model.currentMoney.ToString("0.##", CultureInfo.InvariantCulture));
                List<string> sounds = container.Resolve<MusicSystem>().recentSounds;
                if (sounds.Count > 0) text.AppendLine("sounds: " + string.Join(", ", sounds));
                QuestSign questSign = UnityEngine.Object.FindObjectOfType<QuestSign>();
                if (questSign != null) text.AppendLine("quest sign: " + (questSign.completedSign.activeSelf ? "completed" : "pending"));
                CharacterSystem characterSystem = container.Resolve<CharacterSystem>();
                foreach (FarmModel farm in gameController.farmSystem.modelManager.models)
                {
                    // Plants print with at most one decimal and the maximum as a whole number, as
                    // in "plants 12.5/40".
                    text.AppendLine("farm " + farm.staticModel.type_index + ": level " + farm.dynamicModel.level
                        + ", plants " + farm.plants.ToString("0.#", CultureInfo.InvariantCulture)
                        + "/" + farm.maxPlants.ToString("0", CultureInfo.InvariantCulture)
                        + (KitchenAlert(gameController, farm) ? ", kitchen alert (crop full)" : ""));
                    // Staff are the characters bound to this farm model. Each prints as "TYPE
                    // (ACTION, alert) at 1.5,-2", with the alert mark only while its alert point
                    // is active. A farm with none prints an empty staff list.
                    var staff = characterSystem.characters.Where(c => c.farmModel == farm)
                        .Select(c => c.type + " (" + c.currentAction
                            + (c.alertTransformPoint != null && c.alertTransformPoint.gameObject.activeSelf ? ", alert" : "") + ") at "
                            + Number(c.transform.position.x) + "," + Number(c.transform.position.y));
                    text.AppendLine("  staff: " + string.Join(", ", staff));
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// At most two decimals, with no trailing zeros and a dot separator: 2.50 gives "2.5" and 3
        /// gives "3".
        /// </summary>
        private static string Number(float value)
        {
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }
    }
}
