/*
 * Compares dotted version strings part by part as integers. The constructor only splits on '.',
 * and the operators call int.Parse at compare time, so a non-numeric part throws only when it is
 * compared.
 */
using System;

public class Version
{
	protected string versionWithDot;
	public string VersionWithDot{get{ return versionWithDot;}}
	
	protected string[] m_Codes;

	public Version (string version)
	{
		versionWithDot = version;
		m_Codes = version.Split('.');
	}

	/// <summary>
	/// Parts are compared left to right and the first difference decides, so "1.10" &gt; "1.9". If
	/// all shared parts are equal, the shorter version is smaller: "1.2" &lt; "1.2.0".
	/// </summary>
	public static bool operator < (Version a, Version b)
	{
		int lenA = a.m_Codes.Length;
		int lenB = b.m_Codes.Length;
		for(int i=0; i<lenA&&i<lenB;++i)
		{
			int codeA = int.Parse(a.m_Codes[i]);
			int codeB = int.Parse(b.m_Codes[i]);
			if(codeA < codeB)
			{
				return true;
			}
			if(codeA > codeB)
			{
				return false;
			}
		}
		return lenA<lenB;
	}

	public static bool operator > (Version a, Version b)
	{
		int lenA = a.m_Codes.Length;
		int lenB = b.m_Codes.Length;
		for(int i=0; i<lenA&&i<lenB;++i)
		{
			int codeA = int.Parse(a.m_Codes[i]);
			int codeB = int.Parse(b.m_Codes[i]);
			if(codeA > codeB)
			{
				return true;
			}
			if(codeA < codeB)
			{
				return false;
			}
		}
		return lenA>lenB;
	}

	public static bool operator <= (Version a, Version b)
	{
		return !(a>b);
	}

	public static bool operator >= (Version a, Version b)
	{
		return !(a<b);
	}
	
	/// <summary>
	/// Equal only when lengths match and every part is numerically equal: "1.02" == "1.2" is true,
	/// but "1.2" == "1.2.0" is false.
	/// </summary>
	public static bool operator == (Version a, Version b)
	{
		int lenA = a.m_Codes.Length;
		int lenB = b.m_Codes.Length;
		if(lenA == lenB)
		{
			for(int i=0; i<lenA;++i)
			{
				if(int.Parse(a.m_Codes[i]) != int.Parse(b.m_Codes[i]))
				{
					return false;
				}
			}
			return true;
		}
		return false;
	}

	public static bool operator != (Version a, Version b)
	{
		return !(a==b);
	}
}
