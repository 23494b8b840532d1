/*
 * Nickname editor popup. The button handlers and the EventManager response callbacks only set
 * flags. Update reads those flags each frame to toggle the waiting panel and error label, refill
 * the input, request a unique name, or close the popup and notify the parent by SendMessage.
 * SetCallbackObject supplies the parent and the method names used when closing, and OnEnable and
 * OnDisable reset every flag so a reopened popup carries no pending request.
 */
using UnityEngine;
using System.Collections.Generic;
using VelvoNia.Objects;
using VelvoNia.Helpers;
using VelvoNia.Wrappers;
using CodeStage.AntiCheat.ObscuredTypes;


namespace VelvoNia.UIParts
{
    public class PlayerNickNamePageGUI : MonoBehaviour
    {
        public UIInput NameInput;
        public UILabel NameExistsLabel;
        public UIButton ConfirmButton;
        public UIButton CancelButton;
        public UIPanel waitingPanel;
        public UIPanel oneChancePanel;
        public BlockedWords blockedWords;

        GameObject parentPage = null;
        string successCallback = string.Empty;
        string failCallback = string.Empty;

        /// <summary>
        /// These English strings are passed to Localization.Get as keys, so editing the text
        /// changes which localized entry is shown.
        /// </summary>
        string usedNameText = "The name you entered is already in use recommends using the following name";
        string guestNameText = "Sorry name cant start with Guest Type another name please";
        string blockedNameText = "Sorry name is blocked";
        string nameText = string.Empty;        

        bool guestNameTyped = false;
        bool blockedNameTyped = false;
        bool nameExists = false;

        /// <summary>
        /// loading drives the waiting panel; justLoaded, getUniqueName and the two callback flags
        /// are one-shot requests that Update clears as it handles them.
        /// </summary>
        bool loading = false;
        bool justLoaded = false;
        bool getUniqueName = false;

        bool callSuccessCallback = false;
        bool callFailCallback = false;

        void Start () 
        {

        }
		
		void OnEnable()
		{
            loading = false;
            justLoaded = false;
            getUniqueName = false;

            callSuccessCallback = false;
            callFailCallback = false;

            guestNameTyped = false;
            blockedNameTyped = false;
            nameExists = false;
            
            // The input is prefilled from the player's name only when player data is ready;
            // otherwise the previous nameText is shown.
            if(SocialEx.Instance.PlayerDataPrepared)
            {
                nameText = GlobalEx.player.Name;
            }

			Helpers.Logger.LogInfo("PlayerNickNamePageGUI OnEnable");

            NGUITools.SetActive(oneChancePanel.gameObject, true);
            NameInput.value = nameText;

			ConfirmButton.onClick = new System.Collections.Generic.List<EventDelegate>();
			ConfirmButton.onClick.Add(new EventDelegate(this.ConfirmButtonClick));		

			CancelButton.onClick = new System.Collections.Generic.List<EventDelegate>();
			CancelButton.onClick.Add(new EventDelegate(this.CancelButtonClick));
		}

        void OnDisable()
        {
            Helpers.Logger.LogInfo("OnDisable");

            loading = false;
            justLoaded = false;
            getUniqueName = false;

            callSuccessCallback = false;
            callFailCallback = false;

            guestNameTyped = false;
            blockedNameTyped = false;
            nameExists = false;
        }

        void ConfirmButtonClick()
        {
            Helpers.Logger.LogInfo("ConfirmButtonClick");

            // Clearing the error flags first means the label reflects only this attempt.
            nameExists = false;
            guestNameTyped = false;
            blockedNameTyped = false;

            nameText = NameInput.value;

            // Checks run in order. An unchanged name succeeds without a server call, and a name
            // starting with SocialEx.GuestName (ignoring case) or containing a blocked word sets
            // its error flag. Only a name that passes all three is sent to the server.
            if (nameText == GlobalEx.player.Name)
            {
                callSuccessCallback = true;
            }
            else if (nameText.ToLower().StartsWith(SocialEx.GuestName.ToLower()))
            {
                guestNameTyped = true;
            }
            else if (CheckIfWordIsBlocked(nameText))
            {
                blockedNameTyped = true;
            }
            else
            {
                loading = true;

                // The response only sets flags for Update. On wrongInput, loading stays on and
                // getUniqueName asks for a suggested name; on ok, the nickname is stored through
                // SocialEx and success is flagged; any other response flags failure.
                EventManager.Instance.SavePlayerNickName(NameInput.value, GlobalEx.player.ID, response =>
                {
                    if (response == EventManager.SaveEventDataResponse.wrongInput)
                    {
                        Helpers.Logger.LogInfo("if (response == EventManager.SaveEventDataResponse.wrongInput)");

                        getUniqueName = true;
                    }
                    else if (response == EventManager.SaveEventDataResponse.ok)
                    {
                        Helpers.Logger.LogInfo("else if (response == EventManager.SaveEventDataResponse.ok)");

                        SocialEx.Instance.SetPlayerNickName(nameText);

                        loading = false;
                        callSuccessCallback = true;
                    }
                    else
                    {
                        Helpers.Logger.LogInfo("else");

                        loading = false;
                        callFailCallback = true;
                    }
                });
            }
        }

        void CancelButtonClick()
        {
            Helpers.Logger.LogInfo("CancelButtonClick");

            // Cancel uses the fail path, which also stores "playerDontWantChangeName" in
            // ObscuredPrefs.
            callFailCallback = true;
        }

        void Update ()
        {
            NGUITools.SetActive(waitingPanel.gameObject, loading);

            // Only one message shows at a time, with priority name-in-use, then guest, then
            // blocked; the label is hidden when no flag is set.
            if (nameExists)
            {
                NameExistsLabel.text = Localization.Get(usedNameText);
            }
            else if (guestNameTyped)
            {
                NameExistsLabel.text = Localization.Get(guestNameText);
            }
            else if (blockedNameTyped)
            {
                NameExistsLabel.text = Localization.Get(blockedNameText);
            }

            NGUITools.SetActive(NameExistsLabel.gameObject, nameExists || guestNameTyped || blockedNameTyped);
			
            // Puts the server-suggested name into the input; UpdateLabel redraws the shown text.
            if (justLoaded)
            {
                justLoaded = false;

                NameInput.value = nameText;
                NameInput.UpdateLabel();
            }

            if (getUniqueName)
            {
                getUniqueName = false;

                GenerateUniqueNick();
            }

			if( callSuccessCallback )
			{
				callSuccessCallback = false;

                // An unchanged name just closes the popup, without setting "playerChangedName" or
                // messaging the parent's success method.
                if (GlobalEx.player.Name != nameText)
                {
                    CloudPrefsWrapper.SetBool ("playerChangedName", true);

                    GlobalEx.player.Name = nameText;
                    // DontRequireReceiver avoids an error when the parent has no method with that
                    // name.
                    parentPage.transform.SendMessage(successCallback, null, SendMessageOptions.DontRequireReceiver);
                }

				NGUITools.SetActive(this.gameObject, false);
			}
			
			// Reached from Cancel or a failed save; both record that the player declined a name
			// change and call the parent's fail method before closing.
			if( callFailCallback )
			{
				callFailCallback = false;

                ObscuredPrefs.SetBool("playerDontWantChangeName", true);

				parentPage.transform.SendMessage(failCallback, null, SendMessageOptions.DontRequireReceiver);
				NGUITools.SetActive(this.gameObject, false);
			}
        }

        /// <summary>
        /// Stores the target object and the method names that Update sends to on success or
        /// failure; the fail path always uses parentPage, so this must be set before the popup is
        /// used.
        /// </summary>
        public void SetCallbackObject(GameObject parentGO, string successMethodName, string failMethodName)
        {
            parentPage = parentGO;
            successCallback = successMethodName;
            failCallback = failMethodName;
        }

        /// <summary>
        /// Asks the server for an unused variant of the typed name. The callback puts it in
        /// nameText, sets nameExists so the name-in-use message shows, and sets justLoaded so
        /// Update copies it into the input; loading stays on until then.
        /// </summary>
        private void GenerateUniqueNick()
        {
            loading = true;

            EventManager.Instance.GetUniquePlayerNickName(NameInput.value, newName => 
                {
                    Helpers.Logger.LogInfo("EventManager.Instance.GetUniquePlayerNickName(NameInput.value, newName => {");

                    nameText = newName;

                    nameExists = true;
                    loading = false;
                    justLoaded = true;
                }
            );
        }

        /// <summary>
        /// Case-insensitive substring match against each entry of blockedWords.list, returning at
        /// the first hit and false when there is no list. For example, with "bad" listed, "xBADx"
        /// is blocked.
        /// </summary>
        public bool CheckIfWordIsBlocked(string name)
        {
            if (blockedWords != null && blockedWords.list != null)
            {
                foreach (string badWord in blockedWords.list)
                {
                    if (name.ToLower().Contains(badWord.ToLower()))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
