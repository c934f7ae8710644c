using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.idlechoco
{

    /// <summary>Custom class for StatsPopup
    /// </summary>
    public class StatsPopup : IdleChocoBasicMenu
    {
        [ SerializeField ] private List< StatWidget > _statWidgets;
        
        /// <summary>
        /// Notify that "In" animation is done
        /// This is called when the animation is done
        /// </summary>
        public void OnInAnimation()
        {
            // Refreshed on open so values are correct on the first frame, before Update runs.
            foreach( var statWidget in _statWidgets )
            {
                statWidget.RefreshStat();
            }
        }
        
        /// <summary>
        /// A basic unity method that is called every frame
        /// </summary>
	    public void Update()
        {
            // Every widget is refreshed every frame while the popup is active, so stats follow
            // live values.
            foreach( var statWidget in _statWidgets )
            {
                statWidget.RefreshStat();
            }
        }
    } // class StatsPopup

} // namespace zaltanix.idlechoco
