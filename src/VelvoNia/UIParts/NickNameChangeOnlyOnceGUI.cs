/*
 * One-button notice popup: clicking OK sets a flag, and Update deactivates the popup on its next
 * run.
 */
using UnityEngine;
using VelvoNia.Helpers;

namespace VelvoNia.UIParts
{
    public class NickNameChangeOnlyOnceGUI : MonoBehaviour
    {
        public UIButton OKButton;
        /// <summary>
        /// Set by the click handler and consumed in Update, which clears it before closing so a
        /// reopened popup does not close at once.
        /// </summary>
        bool closeThisWindow = false;

        void OnEnable()
        {
            Helpers.Logger.LogInfo("NickNameChangeOnlyOnceGUI OnEnable");

            closeThisWindow = false;

            // Clearing and then replacing the list leaves exactly one OK handler however often the
            // popup is re-enabled.
            if (OKButton.onClick != null)
                OKButton.onClick.Clear();
            
            OKButton.onClick = new System.Collections.Generic.List<EventDelegate>();
            OKButton.onClick.Add(new EventDelegate(this.OKButtonClick));						
        }

        void OKButtonClick()
        {
            Helpers.Logger.LogInfo("closeThisWindow " + closeThisWindow.ToString());
            closeThisWindow = true;
            Helpers.Logger.LogInfo("closeThisWindow " + closeThisWindow.ToString());
        }

        void Update ()
        {
            if (closeThisWindow)
            {
                Helpers.Logger.LogInfo("closeThisWindow");
                closeThisWindow = false;

                NGUITools.SetActive(gameObject, false);
            }
        }
    }
}
