/*
 * Overrides the redeem and activation requests to call methods on the running Android activity,
 * passing the static s_channel_redeem_id; nothing here reads a result.
 */
using UnityEngine;

[System.Serializable]
public class RedeemCodeRennetix : RedeemCodeBase
{

    [System.NonSerialized]
    public static string s_channel_redeem_id = string.Empty;

    public override void InitializeApp()
    {
    }

    public override void DoRedeemCode()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("doRedeemCode", s_channel_redeem_id);
    }

    public override void DoActivationCode(BillingItem _billing_item)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // The billing item argument is not passed on; both calls send the same channel id.
        jo.Call("doActivationCode", s_channel_redeem_id);
    }
}
