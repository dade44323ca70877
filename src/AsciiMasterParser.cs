/// <summary>
/// Splits text into lines and delimited fields, tab by default, without copying: each field is
/// stored as a start and length into one char array, and the accessors build strings or numbers
/// from it on demand. A caller sets the data and then calls ReadLine repeatedly; each call records
/// up to maxcol fields, sets Column and moves to the next non-empty line. The accessors read only
/// the last parsed line, and spaces around fields are trimmed.
/// </summary>
public class AsciiMasterParser
{
	private struct ColPosition
	{
		internal int start;

		internal int length;
	}

	private int dataLength;

	private int maxFieldCol;

	private ColPosition[] colfields;

	private char[] dataImage;

	/// <summary>
	/// Index of the next unread character; after ReadLine it points at the start of the following
	/// line.
	/// </summary>
	private int processByte;

	/// <summary>
	/// Count of fields recorded on the current line; NextLine resets it to 0.
	/// </summary>
	private int processParse;

	public int Column
	{
		get;
		private set;
	}

	public char ParseCharacter
	{
		get;
		set;
	}

	public AsciiMasterParser(int maxcol, string data = null)
	{
		this.ParseCharacter = '\t';
		this.maxFieldCol = maxcol;
		this.colfields = new ColPosition[maxcol];
		if (data != null)
		{
			this.dataImage = data.ToCharArray();
			this.dataLength = data.Length;
		}
		else
		{
			this.dataImage = null;
			this.dataLength = 0;
		}
		this.processByte = 0;
		this.Column = 0;
	}

	public void SetData(string data)
	{
		this.dataImage = data.ToCharArray();
		this.processByte = 0;
		this.dataLength = data.Length;
		this.Column = 0;
	}

	public void Release()
	{
		this.colfields = null;
		this.maxFieldCol = 0;
		this.dataImage = null;
		this.processByte = 0;
		this.dataLength = 0;
		this.Column = 0;
	}

	/// <summary>
	/// Skips to the end of the current line, then past every CR or LF that follows, so CRLF pairs
	/// and blank lines are passed over together.
	/// </summary>
	public bool NextLine()
	{
		if (this.IsEnd())
		{
			return false;
		}
		int i = this.processByte;
		char[] data = this.dataImage;
		while (i < this.dataLength)
		{
			if (data[i] == '\r' || data[i] == '\n')
			{
				break;
			}
			i++;
		}
		while (i < this.dataLength && (data[i] == '\r' || data[i] == '\n'))
		{
			i++;
		}
		this.processByte = i;
		this.processParse = 0;
		return true;
	}

	public bool IsEnd()
	{
		return this.processByte >= this.dataLength;
	}

	/// <summary>
	/// Fields past maxFieldCol are dropped, since Read stops at that count and NextLine skips the
	/// rest. With maxcol 4, the text a\tb\r\nc gives a and b, then c, then false.
	/// </summary>
	public bool ReadLine()
	{
		if (this.IsEnd())
		{
			this.Column = 0;
			return false;
		}
		this.Read(this.maxFieldCol);
		this.Column = this.processParse;
		if (this.Column > this.maxFieldCol)
		{
			this.Column = this.maxFieldCol;
		}
		this.NextLine();
		return true;
	}

	/// <summary>
	/// A maxcol below 0 means the constructor's limit. A field ends at the delimiter, at CR or LF,
	/// or at the end of the data; at a line break processByte stays on the break so NextLine can
	/// skip it.
	/// </summary>
	public bool Read(int maxcol)
	{
		int pos = this.processByte;
		char[] data = this.dataImage;
		char parseCharacter = this.ParseCharacter;
		if (maxcol < 0)
		{
			maxcol = this.maxFieldCol;
		}
		if (this.processParse >= maxcol)
		{
			return false;
		}
		this.colfields[this.processParse].start = pos;
		while (pos < this.dataLength)
		{
			if (data[pos] == parseCharacter)
			{
				this.colfields[this.processParse].length = pos - this.colfields[this.processParse].start;
				this.trimcol(this.processParse);
				this.processParse++;
				pos++;
				if (this.processParse == maxcol)
				{
					this.processByte = pos;
					this.Column = this.processParse;
					return true;
				}
				if (this.processParse >= this.maxFieldCol)
				{
					this.processByte = pos;
					this.Column = this.processParse;
					return true;
				}
				this.colfields[this.processParse].start = pos;
			}
			else
			{
				if (data[pos] == '\r' || data[pos] == '\n')
				{
					this.colfields[this.processParse].length = pos - this.colfields[this.processParse].start;
					this.trimcol(this.processParse);
					this.processParse++;
					this.processByte = pos;
					this.Column = this.processParse;
					if (this.Column > this.maxFieldCol)
					{
						this.Column = this.maxFieldCol;
					}
					return true;
				}
				pos++;
			}
		}
		this.colfields[this.processParse].length = pos - this.colfields[this.processParse].start;
		this.trimcol(this.processParse);
		this.processParse++;
		this.Column = this.processParse;
		if (this.Column > this.maxFieldCol)
		{
			this.Column = this.maxFieldCol;
		}
		return true;
	}

	/// <summary>
	/// Trims spaces only, not tabs, from the field at processParse: '  ab ' of length 5 becomes
	/// start+2, length 2, and an all-space field ends with length 0.
	/// </summary>
	private void trimcol(int col)
	{
		char[] data = this.dataImage;
		int length = this.colfields[this.processParse].length;
		int start = this.colfields[this.processParse].start;
		int i;
		for (i = 0; i < length; i++)
		{
			if (data[i + start] != ' ')
			{
				break;
			}
			this.colfields[this.processParse].start++;
			this.colfields[this.processParse].length--;
		}
		for (int j = length - 1; j >= i; j--)
		{
			if (data[j + start] != ' ')
			{
				break;
			}
			this.colfields[this.processParse].length--;
		}
	}

	/// <summary>
	/// A column at or past Column gives null; an empty field gives an empty string.
	/// </summary>
	public string String(int col)
	{
		if (col >= this.Column)
		{
			return null;
		}
		int length = this.colfields[col].length;
		if (length <= 0)
		{
			return string.Empty;
		}
		return new string(this.dataImage, this.colfields[col].start, length);
	}

	/// <summary>
	/// A column past Column gives -1, and an empty or unparsable field gives 0, so these results
	/// can match real values.
	/// </summary>
	public int Integer(int col)
	{
		if (col >= this.Column)
		{
			return -1;
		}
		int length = this.colfields[col].length;
		if (length <= 0)
		{
			return 0;
		}
		string value = new string(this.dataImage, this.colfields[col].start, length);
		int result;
		if (!InvariantParse.TryParse(value, out result))
		{
			return 0;
		}
		return result;
	}

	public long Integer64(int col)
	{
		if (col >= this.Column)
		{
			return -1L;
		}
		int length = this.colfields[col].length;
		if (length <= 0)
		{
			return 0L;
		}
		string value = new string(this.dataImage, this.colfields[col].start, length);
		long result;
		if (!InvariantParse.TryParse(value, out result))
		{
			return 0L;
		}
		return result;
	}

	public float Float(int col)
	{
		if (col >= this.Column)
		{
			return -1f;
		}
		int length = this.colfields[col].length;
		if (length <= 0)
		{
			return 0f;
		}
		string value = new string(this.dataImage, this.colfields[col].start, length);
		float result;
		if (!InvariantParse.TryParse(value, out result))
		{
			return 0f;
		}
		return result;
	}
}
