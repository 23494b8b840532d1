// Stand-in for NGUI's UILabel (NGUI is not here): a widget holding its text, font size, alignment and overflow;
// ResizeFreely and ResizeHeight labels take the size of their printed text (see NGUIText for the plain font).
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ResizeFreely, ResizeHeight }

	[SerializeField]
	string m_text = string.Empty;
	[SerializeField]
	int m_font_size = 16;
	[SerializeField]
	NGUIText.Alignment m_alignment = NGUIText.Alignment.Automatic;
	[SerializeField]
	Overflow m_overflow = Overflow.ShrinkContent;
	bool m_fitting;

	public string text
	{
		get { return m_text; }
		set
		{
			m_text = value ?? string.Empty;
			FitToText();
		}
	}

	public int fontSize
	{
		get { return m_font_size; }
		set
		{
			m_font_size = value;
			FitToText();
		}
	}

	public NGUIText.Alignment alignment
	{
		get { return m_alignment; }
		set { m_alignment = value; }
	}

	public Overflow overflowMethod
	{
		get { return m_overflow; }
		set
		{
			m_overflow = value;
			FitToText();
		}
	}

	// The size the text takes when printed, wrapped as the label wraps it.
	public Vector2 printedSize
	{
		get
		{
			string shown;
			Wrap(m_text, out shown);
			return NGUIText.CalculatePrintedSize(shown);
		}
	}

	// Wraps the text to the label's width; false when it does not fit a fixed-size label's height.
	public bool Wrap(string text, out string final)
	{
		NGUIText.fontSize = m_font_size;
		if (m_overflow == Overflow.ResizeFreely)
		{
			final = text ?? string.Empty;
			return true;
		}
		final = NGUIText.WrapText(text, width);
		if (m_overflow == Overflow.ResizeHeight)
			return true;
		return NGUIText.CalculatePrintedSize(final).y <= height;
	}

	protected override void OnResize()
	{
		if (m_overflow == Overflow.ResizeHeight)
			FitToText();
	}

	void FitToText()
	{
		if (m_fitting)
			return;
		m_fitting = true;
		try
		{
			NGUIText.fontSize = m_font_size;
			if (m_overflow == Overflow.ResizeFreely)
			{
				Vector2 size = NGUIText.CalculatePrintedSize(m_text);
				SetDimensions(Mathf.CeilToInt(size.x), Mathf.CeilToInt(size.y));
			}
			else if (m_overflow == Overflow.ResizeHeight)
				height = Mathf.CeilToInt(printedSize.y);
		}
		finally
		{
			m_fitting = false;
		}
	}
}
