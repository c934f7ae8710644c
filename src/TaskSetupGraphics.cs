using System.Runtime.InteropServices;
#if UNITY_IOS || UNITY_TVOS
using UnityEngine.iOS;
#endif
using zaltanix.idlechoco;
using Zaltanix.Kernel;
using zaltanix.taskmanager;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Messaging;
using Zenject;

namespace zaltanix.idlechoco
{
    public class TaskSetupGraphics : zaltanix.taskmanager.Task
    {
        protected override void DoStart()
        {
            UnityEngine.Application.targetFrameRate = 60;
            UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;
			
#if UNITY_IOS || UNITY_TVOS
#if (UNITY_2017_2_0 || UNITY_2017_2_1 || UNITY_2017_2_2 || UNITY_2017_2_3)
            Device.hideHomeButton = true;
#else
            _ZaltanixSetHomeButtonHidden();
#endif
#endif

            Complete();
        }
        
#if UNITY_IOS || UNITY_TVOS
        [DllImport("__Internal")]
        private static extern void _ZaltanixSetHomeButtonHidden();
#endif
    }
}
