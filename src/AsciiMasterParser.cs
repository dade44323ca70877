public class AsciiMasterParser
{
	private struct ColPosition
	{
		internal int start;

		internal int length;
	}

	private int dataLength;

	private int maxFieldCol;

	private AsciiMasterParser.ColPosition[] colfields;

	private char[] dataImage;

	private int processByte;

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
		this.colfields = new AsciiMasterParser.ColPosition[maxcol];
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

	public bool NextLine()
	{
		if (this.IsEnd())
		{
			return false;
		}
		int i = this.processByte;
		char[] array = this.dataImage;
		while (i < this.dataLength)
		{
			if (array[i] == '\r' || array[i] == '\n')
			{
				break;
			}
			i++;
		}
		while (i < this.dataLength && (array[i] == '\r' || array[i] == '\n'))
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

	public bool ReadLine()
	{
		int num = -1;
		if (num >= this.maxFieldCol)
		{
			return true;
		}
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
		num = this.Column;
		this.NextLine();
		return true;
	}

	public bool Read(int maxcol)
	{
		int num = this.processByte;
		char[] array = this.dataImage;
		char parseCharacter = this.ParseCharacter;
		if (maxcol < 0)
		{
			maxcol = this.maxFieldCol;
		}
		if (this.processParse >= maxcol)
		{
			return false;
		}
		this.colfields[this.processParse].start = num;
		while (num < this.dataLength)
		{
			if (array[num] == parseCharacter)
			{
				this.colfields[this.processParse].length = num - this.colfields[this.processParse].start;
				this.trimcol(this.processParse);
				this.processParse++;
				num++;
				if (this.processParse == maxcol)
				{
					this.processByte = num;
					this.Column = this.processParse;
					return true;
				}
				if (this.processParse >= this.maxFieldCol)
				{
					this.processByte = num;
					this.Column = this.processParse;
					return true;
				}
				this.colfields[this.processParse].start = num;
			}
			else
			{
				if (array[num] == '\r' || array[num] == '\n')
				{
					this.colfields[this.processParse].length = num - this.colfields[this.processParse].start;
					this.trimcol(this.processParse);
					this.processParse++;
					this.processByte = num;
					this.Column = this.processParse;
					if (this.Column > this.maxFieldCol)
					{
						this.Column = this.maxFieldCol;
					}
					return true;
				}
				num++;
			}
		}
		this.colfields[this.processParse].length = num - this.colfields[this.processParse].start;
		this.trimcol(this.processParse);
		this.processParse++;
		this.Column = this.processParse;
		if (this.Column > this.maxFieldCol)
		{
			this.Column = this.maxFieldCol;
		}
		return true;
	}

	private void trimcol(int col)
	{
		char[] array = this.dataImage;
		int num = this.colfields[this.processParse].length;
		int num2 = this.colfields[this.processParse].start;
		int i;
		for (i = 0; i < num; i++)
		{
			if (array[i + num2] != ' ')
			{
				break;
			}
			this.colfields[this.processParse].start++;
			this.colfields[this.processParse].length--;
		}
		for (int j = num - 1; j >= i; j--)
		{
			if (array[j + num2] != ' ')
			{
				break;
			}
			this.colfields[this.processParse].length--;
		}
	}

	public string String(int col)
	{
		if (col >= this.Column)
		{
			return null;
		}
		int num = this.colfields[col].length;
		if (num <= 0)
		{
			return string.Empty;
		}
		string result = new string(this.dataImage, this.colfields[col].start, num);
		return result;
	}

	public int Integer(int col)
	{
		if (col >= this.Column)
		{
			return -1;
		}
		int num = this.colfields[col].length;
		if (num <= 0)
		{
			return 0;
		}
		string value = new string(this.dataImage, this.colfields[col].start, num);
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
		int num = this.colfields[col].length;
		if (num <= 0)
		{
			return 0L;
		}
		string value = new string(this.dataImage, this.colfields[col].start, num);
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
		int num = this.colfields[col].length;
		if (num <= 0)
		{
			return 0f;
		}
		string value = new string(this.dataImage, this.colfields[col].start, num);
		float result;
		if (!InvariantParse.TryParse(value, out result))
		{
			return 0f;
		}
		return result;
	}
}
