/*
 * Shows text with emoji on an NGUI label by replacing each emoji with a placeholder W and laying
 * square textures over the placeholders. Setting EmojiText makes the label transparent and
 * rewrites its text, mapping each placeholder index to a key from the shared EmojiTextures list.
 * On the next Update, old emoji children are destroyed, AddEmojis measures and positions a texture
 * for each placeholder on its wrapped line and tints the placeholders, and the label color is
 * restored.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;

public class EmojiLabel : MonoBehaviour {
	public UILabel label;

	private string m_original_text = string.Empty;
	public string original_text { get { return m_original_text; } }

	/// <summary>
	/// Maps an index in the converted label text to the emoji key drawn there; it is null when the
	/// text is empty.
	/// </summary>
	public Dictionary<int, string> surogatesIndexes { get; set; }

	Color original_color;
	bool convert = false;

	Color empty_color = new Color(1f, 1f, 1f, 0f); 

	private static EmojiTextures emojiResources = null;

	/// <summary>
	/// On first use this is found by object name, first at the scene root and then anywhere, and
	/// its texture cache is reset; it is null when no such object exists.
	/// </summary>
	public static EmojiTextures EmojiResources
	{
		get
		{
			if (emojiResources == null)
			{
				GameObject go = GameObject.Find("/EmojiResources");
				if (go == null)
				{
					go = GameObject.Find("EmojiResources");
				}
				if (go != null)
				{
					emojiResources = (EmojiTextures)go.GetComponent(typeof(EmojiTextures));
					emojiResources.textures = new Dictionary<string, Texture>();
				}
			}
			
			return emojiResources;
		}
		
		set{
			emojiResources = value;
		}
	}
	
	public string EmojiText
	{
		set
		{
			if (label == null) {
				label = (UILabel)GetComponent(typeof(UILabel));
			}

			if (label == null)
				return;

			m_original_text = value; // m_original_text - can be read by dialog_window.cs; so it should be updated first
			label.text = value;
		
			if (string.IsNullOrEmpty(value))
			{
				ClearEmojis();
				if(label.color == empty_color)
					label.color = original_color;
				
				convert = false;
				surogatesIndexes = null;
				
				return;
			}
			
			// The color is saved only while the label is visible, so setting text twice before
			// Update does not save the transparent color as the one to restore.
			if(label.color != empty_color)
				original_color = label.color;
				
			label.color = empty_color;
			ReplaceEmojiCharacters();
			convert = true;
		}
	}
	
	void Awake()
	{
		if(label == null)
			label = (UILabel)GetComponent(typeof(UILabel));
	}
	
	public void Update ()
	{
	
		if(!convert)
			return;
		
		convert = false;
		
		// ClearEmojis destroys every child of this object, not only emoji widgets.
		ClearEmojis();
		
		if(surogatesIndexes != null)
			AddEmojis();
		
		label.color = original_color;
	}
	
	void AddEmojis () {
		string wrap;
		// NGUI wraps the converted text, and the wrapped copy is then aligned with the source; the
		// added trailing newline sends the last line through the loop like the others.
		label.Wrap(label.text, out wrap);
		wrap = CorrectMultipleSpaces(label.text, wrap);
		
		wrap += '\n';
		
		
		// offset is the source index where the current line starts, wrap always begins at that
		// line, and row_offset moves down one font size per line.
		int row_offset = 0;
		int offset = 0;
		int index = wrap.IndexOf ('\n');
		int emoji_id = 0;
		
		List<int> SpaceIndexes = new List<int>();
		
		string _text = label.text;
		
		
		while (index >= 0)
		{
			
			for (int i = 0; i < index; i++)
			{
				if(surogatesIndexes.ContainsKey(offset + i))
				{
					//calculate the size of these 2 characters (current is minimal)
					//the size of the emoji is difference between current and next characters
					
					Vector2 length1 = NGUIText.CalculatePrintedSize(wrap.Substring(0, i));
					// The emoji width is the printed width of the line prefix that includes the
					// placeholder minus the prefix without it; the texture is a square of that
					// width, rounded.
					Vector2 length2 = NGUIText.CalculatePrintedSize(wrap.Substring(0, i + 1));
					
					float len = length2.x - length1.x;
					UITexture smile = CreateSmile(label.transform, (int)Mathf.Round(len), surogatesIndexes[offset + i]);
					if (label.alignment == NGUIText.Alignment.Right)
					{
						float longLength = NGUIText.CalculatePrintedSize(wrap.Substring(0, index + 1)).x;
						float xPos = length1.x + label.width - longLength;
						smile.transform.localPosition = new Vector3(xPos, -row_offset, 0);
					}
					else if (label.alignment == NGUIText.Alignment.Center)
					{
						float longLength = NGUIText.CalculatePrintedSize(wrap.Substring(0, index + 1)).x;
						float sumLength = NGUIText.CalculatePrintedSize(wrap.Substring(0, 0)).x;						
						float xPos = length1.x - (longLength - sumLength) / 2;
						smile.transform.localPosition = new Vector3(xPos, label.fontSize/2 - row_offset, 0);
					}
					else
					{
						smile.transform.localPosition = new Vector3(length1.x, -row_offset, 0);
					}

					SpaceIndexes.Add(offset + i + emoji_id); // take in accound that emoji is 1 class - '-', but 2 class - 'WW'
				}
			}
			
			// A wrap point that is neither a space nor a newline means the line broke inside a
			// word, so the wrapped copy has a newline with no source character. Decrementing
			// offset keeps later lines aligned, and emoji_id shifts the recorded indexes.
			if(_text.Length > offset + index && _text[offset + index] != ' ' && _text[offset + index] != '\n')
			{
				_text.Insert(offset, "\n");
				offset--;
				emoji_id++;
			}
			
			int delta = index + 1;
			
			offset += delta;
			wrap = wrap.Substring (delta);
			index = wrap.IndexOf ('\n');
			row_offset += label.fontSize;
		}
		
		
		// Placeholders are replaced in a freshly wrapped copy, so the label ends up holding the
		// wrapped text with explicit newlines.
		label.Wrap(label.text, out wrap);
		wrap = CorrectMultipleSpaces(label.text, wrap);
		
		StringBuilder builder = new StringBuilder (wrap);

		string aditional_character = string.Format ("[{0}{1}]", RGBToHex(label.color) , "05");

		// Going from the highest index to the lowest means each insertion leaves the positions of
		// earlier placeholders unchanged.
		foreach (int idx in SpaceIndexes.OrderByDescending(idx => idx))
		{
			builder.Remove (idx, 1);
			// Each W is wrapped in a color tag built from the label color and a fixed suffix, and
			// closed by NGUI's [-].
			builder.Insert (idx, aditional_character + "W[-]");
		}
		
		label.text = builder.ToString ();
		
	}
	
	/// <summary>
	/// space_count counts characters the wrapper added. An added space is dropped, and an added
	/// newline is kept but counted, so wrapped index i - space_count keeps matching the source.
	/// </summary>
	string CorrectMultipleSpaces(string labelText, string wrappedText)
	{
		StringBuilder wrappedTextBuilder = new StringBuilder ();
		
		int space_count = 0;
		for (int i = 0; i < wrappedText.Length; i++) {
			if(i - space_count < labelText.Length) 
			{
				if(wrappedText[i] == ' ' && labelText[i - space_count] != '\n' && labelText[i - space_count] != ' ')
				{
					space_count++;
				}
				else if (wrappedText[i] == '\n' && labelText[i - space_count] != '\n' && labelText[i - space_count] != ' ')
				{
					wrappedTextBuilder.Append(wrappedText[i]);
					space_count++;
				}
				else
				{
					wrappedTextBuilder.Append(wrappedText[i]);
				}
			}
			else
			{
				wrappedTextBuilder.Append(wrappedText[i]);
			}
		}
		
		return wrappedTextBuilder.ToString();
	}
	
	void ClearEmojis ()
	{
		for (int i = transform.childCount - 1; i >= 0; i--) {
			Transform tr = transform.GetChild (i);
			Destroy (tr.gameObject);
		}
	}
	
	/// <summary>
	/// Missing resources are cached as null, so each code is loaded from Resources at most once and
	/// an unknown code gives a widget with no texture.
	/// </summary>
	UITexture CreateSmile (Transform prnt, int size, string code) {
		UITexture obj = Instantiate (EmojiResources.TexturePref) as UITexture;
		NGUITools.SetActive(obj.gameObject, true);
		obj.pivot = UIWidget.Pivot.TopLeft;
		obj.transform.parent = prnt;
		obj.transform.localScale = Vector3.one;
		
		obj.SetDimensions (size, size);
		
		if (!EmojiResources.textures.ContainsKey (code))
		{
			Texture resource = Resources.Load ("_Emoji_2/" + code) as Texture;
			if(resource != null)
			{
				EmojiResources.textures[code] = resource;
			}
			else
			{
				EmojiResources.textures[code] = null;
			}
		}
		
		obj.mainTexture = EmojiResources.textures [code];
		return obj;
	}
	
	void ReplaceEmojiCharacters ()
	{
		// Each four-byte UTF-32 unit is one code point, and offset counts input code points that
		// produce no output, so i - offset is the current output position.
		byte[] utf32Bytes = Encoding.UTF32.GetBytes (label.text);
		surogatesIndexes = new Dictionary<int, string> ();
		int offset = 0;
		StringBuilder sb = new StringBuilder();
		int strlen = utf32Bytes.Length / 4;
		for(int i = 0; i < strlen; i++)
		{
			uint codepoint0 = BitConverter.ToUInt32(utf32Bytes, i * 4);
			if((0xfe00 <= codepoint0 && codepoint0 <= 0xfe0f)
			   || (0xe0100 <= codepoint0 && codepoint0 <= 0xe01ef)
			   || (0x1F3FB <= codepoint0 && codepoint0 <= 0x1F3FF)
			   || 0x200C <= codepoint0 && codepoint0 <= 0x200D)
			{
				offset += 1;
			}
			
			else if(i + 1 < strlen)
			{
				uint codepoint1 = BitConverter.ToUInt32(utf32Bytes, (i + 1) * 4);
				// A listed pair consumes both code points, writes one W and stores both lowercase
				// hex values joined by a dash; offset grows by one for the second code point.
				if (IsCompositeEmojiCharacter(codepoint0, codepoint1))
				{
					string key = string.Format("{0:x4}-{1:x4}", codepoint0, codepoint1);
					surogatesIndexes[i - offset] = key;
					sb.Append("W");
					offset += 1;
					i++;
				}
				else if (IsEmojiCharacter(codepoint0))
				{
					// A single listed emoji becomes W with a key of at least four lowercase hex
					// digits; for example, 0x1F600 gives 1f600.
					surogatesIndexes[i - offset] = string.Format("{0:x4}", codepoint0);
					sb.Append("W");
				}
				else if(codepoint0 == 0 || (0x1F300 <= codepoint0 && codepoint0 <= 0x1F64F)
				        || (0x1F900 <= codepoint0 && codepoint0 <= 0x1F9FF) || (0x1F680 <= codepoint0 && codepoint0 <= 0x1F6FF)
				        || (0x2600 <= codepoint0 && codepoint0 <= 0x27BF)){
					offset += 1;
				}else
				{
					sb.Append(Encoding.UTF32.GetString(utf32Bytes, i * 4, 4));
				}
			}
			else if (IsEmojiCharacter(codepoint0))
			{
				surogatesIndexes[i - offset] = string.Format("{0:x4}", codepoint0);
				sb.Append("W");
			}
			else if(codepoint0 == 0 || (0x1F300 <= codepoint0 && codepoint0 <= 0x1F64F)
			        || (0x1F900 <= codepoint0 && codepoint0 <= 0x1F9FF) || (0x1F680 <= codepoint0 && codepoint0 <= 0x1F6FF)
			        || (0x2600 <= codepoint0 && codepoint0 <= 0x27BF)){
				offset += 1;
			}else
			{
				sb.Append(Encoding.UTF32.GetString(utf32Bytes, i * 4, 4));
			}
		}
		label.text = sb.ToString ();
	}
	
	bool IsCompositeEmojiCharacter (uint codepoint, uint secondCodepoint) {
		return EmojiResources.list.Contains(string.Format("{0:x4}-{1:x4}", codepoint, secondCodepoint));
	}
	
	bool IsEmojiCharacter (uint codepoint) {
		if(codepoint < 128)
			return false;

		return EmojiResources.list.Contains(string.Format("{0:x4}", codepoint));
	}

	string GetHex( int number )
	{
		string hex = "0123456789ABCDEF";
		return string.Empty + hex[number];
	}
	
	/// <summary>
	/// Converts each channel to two uppercase hex digits; for example, (1, 0.5, 0) rounds to 255,
	/// 128 and 0, which gives FF8000.
	/// </summary>
	string RGBToHex( Color clr )
	{
		float r = Mathf.Round(clr.r * 255);
		float g = Mathf.Round(clr.g * 255);
		float b = Mathf.Round(clr.b * 255);
		string rh = GetHex( (int) Math.Floor( r / 16 ) );
		string rl = GetHex( (int) Math.Round( r % 16 ) );
		string gh = GetHex( (int) Math.Floor( g / 16 ) );
		string gl = GetHex( (int) Math.Round( g % 16 ) );
		string bh = GetHex( (int) Math.Floor( b / 16 ) );
		string bl = GetHex( (int) Math.Round( b % 16 ) );
		
		string res = rh + rl + gh + gl + bh + bl;

		return res;
	}

	public void UpdateAnchors()
	{
		label.UpdateAnchors();
	}
	
	public UIRect.AnchorPoint leftAnchor
	{
		get	{ return label.leftAnchor ; }
		set	{ label.leftAnchor = value; }
	}
	
	public UIRect.AnchorPoint rightAnchor
	{
		get	{ return label.rightAnchor ; }
		set	{ label.rightAnchor = value; }
	}

	public UIRect.AnchorPoint topAnchor
	{
		get	{ return label.topAnchor ; }
		set	{ label.topAnchor = value; }
	}
	
	public UIRect.AnchorPoint bottomAnchor
	{
		get	{ return label.bottomAnchor ; }
		set	{ label.bottomAnchor = value; }
	}

	public int width
	{
		get	{ return label.width ; }
		set	{ label.width = value; }
	}
	
	public int height
	{
		get	{ return label.height ; }
		set	{ label.height = value; }
	}
	
	public UILabel.Overflow overflowMethod
	{
		get	{ return label.overflowMethod ; }
		set	{ label.overflowMethod = value; }
	}

	
}
