/*
 * Lays out a chat bubble: SetMessage formats the time, copies horizontal anchors from a reference
 * widget, measures the date, name and body labels, and sizes the bubble to fit the wider of the
 * body or the header row, plus the body's padding. The measured sizes are cached so that
 * UpdateAnchors can later write the same layout back without measuring again. Called before any
 * SetMessage, UpdateAnchors writes zero sizes.
 */
using UnityEngine;
using VelvoNia.Helpers;
using VelvoNia.Objects;

public class ChatBubble : MonoBehaviour
{
    public EmojiLabel Player_Name_Label;
    public UILabel Msg_Time_Label;
    public EmojiLabel Msg_Body_Label;

    int dateWidth;
    int nameWidth;
    Rect messageRect;
    Rect widget_anchors;

	public void SetMessage(ChatMsgDBO messageDBO, UIWidget _widget, string player_name)
	{

        string date = string.Empty;
        try
        {
            // If converting to local time throws, the catch logs the exception and formats the raw
            // time instead.
            date = messageDBO.time.ToLocalTime().ToString("dd MMMM yyyy  (hh:mm)");
        }
        catch (System.Exception ex)
        {
            VelvoNia.Helpers.Logger.LogInfo(ex);
            date = messageDBO.time.ToString("dd MMMM yyyy  (hh:mm)");
        }
		string text = messageDBO.messageText;
			
        UIWidget widget = GetComponent(typeof(UIWidget)) as UIWidget;

        widget.leftAnchor.absolute = _widget.leftAnchor.absolute;
        widget.rightAnchor.absolute = _widget.rightAnchor.absolute;
        // The bubble's anchors are refreshed right after copying, so the label anchors updated
        // next resolve against the new bubble width.
        widget.UpdateAnchors();

        Msg_Time_Label.UpdateAnchors();
        Player_Name_Label.UpdateAnchors();
        Msg_Body_Label.UpdateAnchors();

        // offsetX and offsetY are the body label's horizontal and vertical padding inside the
        // bubble, and right is the space beside the name label.
        int right = -Player_Name_Label.rightAnchor.absolute;
        int offsetX = Msg_Body_Label.leftAnchor.absolute - Msg_Body_Label.rightAnchor.absolute;
        int offsetY = -Msg_Body_Label.topAnchor.absolute + Msg_Body_Label.bottomAnchor.absolute;

        dateWidth = ArrangeDateLabel(Msg_Time_Label, date);
        // The name gets whatever width the date leaves. With a bubble of 400, offsetX 20 and a
        // date of 120, the name is capped at 260 and the body at 380.
        nameWidth = ArrangeNameLabel(Player_Name_Label, player_name, widget.width - offsetX - dateWidth);
        messageRect = ArrangeMessageLabel(Msg_Body_Label, text, widget.width - offsetX);

        int headerWidth = nameWidth + right + dateWidth;
        // Continuing the example, a 200-wide body, a 150-wide name and right of 10 give a 280
        // header, so the bubble becomes 280 + 20 = 300 wide.
        widget.width = Mathf.Max((int)(messageRect.width), headerWidth) + offsetX;
        widget.height = (int)(messageRect.height) + offsetY;

        // The Rect is only storage: x holds the left anchor offset and y holds the right one.
        widget_anchors = new Rect(widget.leftAnchor.absolute,
                                  widget.rightAnchor.absolute, 
                                  widget.width,
                                  widget.height);
	}

    public void UpdateAnchors()
    {
        UIWidget widget = GetComponent(typeof(UIWidget)) as UIWidget;

        widget.leftAnchor.absolute = (int)widget_anchors.x;
        widget.rightAnchor.absolute = (int)widget_anchors.y;
        widget.width = (int)widget_anchors.width;
        widget.height = (int)widget_anchors.height;

        Msg_Time_Label.width = dateWidth;
        Player_Name_Label.width = nameWidth;

        Msg_Body_Label.leftAnchor.absolute = (int)messageRect.x;
        Msg_Body_Label.topAnchor.absolute = (int)messageRect.y;
        Msg_Body_Label.width = (int)messageRect.width;
        Msg_Body_Label.height = (int)messageRect.height;
    }

	int ArrangeDateLabel(UILabel label, string text)
	{
		label.UpdateAnchors();
		label.overflowMethod = UILabel.Overflow.ResizeFreely;
		label.text = text;
        return label.width;
	}

    int ArrangeNameLabel(EmojiLabel label, string text, int maxWidth)
    {
        label.UpdateAnchors();
        label.overflowMethod = UILabel.Overflow.ResizeFreely;
        label.EmojiText = text;
        
        // Only an overlong name is refit: the width is capped at maxWidth and ShrinkContent scales
        // the text down to fit it.
        if (label.width > maxWidth)
        {
            // reset
            label.EmojiText = string.Empty; 

            label.width = maxWidth;
            label.overflowMethod = UILabel.Overflow.ShrinkContent;
            label.EmojiText = text;
        }

        int result = label.width;
        
        label.Update();

        return result;
    }

	Rect ArrangeMessageLabel(EmojiLabel label, string text, int maxWidth)
	{
        label.UpdateAnchors();
		label.overflowMethod = UILabel.Overflow.ResizeFreely;
        label.EmojiText = text;

		// change resolution if it's too wide
		if (label.width > maxWidth)
		{
            label.EmojiText = string.Empty; // setting new width doesn't update label sometimes
            label.width = maxWidth;
			// ResizeHeight keeps the capped width and wraps the text, so the height grows with the
			// number of lines.
			label.overflowMethod = UILabel.Overflow.ResizeHeight;
            label.EmojiText = text;
		}

        Rect result = new Rect(label.leftAnchor.absolute, label.topAnchor.absolute, label.width, label.height);

		label.Update();

        return result;
	}
}
