/*
 * Default redeem and activation code handling: both requests open the billing dialog's test
 * buttons, and results are checked locally.
 */
using UnityEngine;

[System.Serializable]
public class RedeemCodeBase
{
    public virtual void InitializeApp()
    {
    }

	public virtual void DoRedeemCode()
	{
		GuiBillingDialog.ShowTestRedeemButtons();
	}

    public virtual RedeemCodeResultType GetRedeemCodeResult(string _result)
    {
		// Whatever FindItemByRedeemCodeId returns, match or not, is stored in the shared
		// BillingSystem.s_billing_item before being tested.
		BillingSystem.s_billing_item = BillingSystem.s_instance.FindItemByRedeemCodeId( _result );

		if(BillingSystem.s_billing_item)
		{
			Debug.Log("RedeemCode Succes");

			return RedeemCodeResultType.RCRT_SUCCESS;
		}

		Debug.Log("RedeemCode Failed");

		return RedeemCodeResultType.RCRT_FAILED;
    }

    public virtual void DoActivationCode(BillingItem _billing_item)
    {
		GuiBillingDialog.ShowTestRedeemButtons();
    }

    public virtual RedeemCodeResultType GetActivationCodeResult(string _result)
    {
        RedeemCodeResultType return_value = RedeemCodeResultType.RCRT_FAILED;

        // Only an exact match with this fixed string succeeds; any other value, including empty,
        // fails.
        if(_result == "6378")
        {
			Debug.Log("ActivationCode Succes");
            return_value = RedeemCodeResultType.RCRT_SUCCESS;
        }
		else
		Debug.Log("ActivationCode Failed");

        return return_value;
    }
}
