/*
 * Every frame, enables the attached UIButton only after ConnectionChecker has done its first check
 * and reports a connection; without a UIButton nothing happens.
 */
using UnityEngine;
using VelvoNia.Helpers;

namespace VelvoNia.UIParts
{
	public class InternetDepButton : MonoBehaviour 
	{
		void Update () 
        {
			UIButton btn = this.GetComponent<UIButton>();

			if( btn != null )
			{
				btn.isEnabled = ConnectionChecker.FirstTimeChecked && ConnectionChecker.Connected;
			}
		}
	}
}
