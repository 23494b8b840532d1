/*
 * Shows the active plane model's shop icon sprite and moves this object onto the currently
 * selected mission item each time UpdateGui runs.
 */
using UnityEngine;

[System.Serializable]
public class GuiShopPlaneIcon : MonoBehaviour
{
    public UISprite plane_sprite;

    public GuiShopPlaneIcon()
    {
    }

    public virtual void UpdateGui()
    {
        // The sprite name is copied only when both sprites exist, so otherwise the previous sprite
        // stays.
        var sprite = GuiShop.GetInstance().FindPlaneIconSprite(player_controller.s_instance.GetActivePlaneModel().plane_type);
        if (sprite && plane_sprite)
            plane_sprite.spriteName = sprite.spriteName;

        GuiMissionItem missionItem = GuiMainMenu.s_instance.GetSelectedMisionItem();
        if (missionItem)
            transform.position = missionItem.transform.position;
    }

    public virtual void Main()
    {
    }
}
