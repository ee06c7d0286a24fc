/*
 * Turns numbers into short display strings. A value above a threshold is scaled and printed with
 * one decimal and a suffix (k, m, b, tr); a smaller value is printed plainly. The amount helpers
 * pad small counts with a leading space.
 */
using System;

public class FormatNumber
{

    /// <summary>
    /// The thresholds are strict, so 10000 prints as "10000" and 10001 prints as "10.0k". 1500000
    /// passes the "m" test and prints "1.5m". Negative values fall through to the plain branch.
    /// </summary>
    public static string Format(Int64 number)
    {

        if (number > 1000000000000)
        {
            return (number * 0.000000000001f).ToString("0.0") + "tr";
        }
        else if (number > 1000000000)
        {
            return (number * 0.000000001f).ToString("0.0") + "b";
        }
        else if (number > 1000000)
        {
            return (number * 0.000001f).ToString("0.0") + "m";
        }
        else if (number > 10000)
        {
            return (number * 0.001f).ToString("0.0") + "k";
        }
        else
        {
            return number.ToString();
        }
    }

    /// <summary>
    /// Uses the same tiers as the Int64 overload. Below 10000 it rounds to a whole number, so 12.6
    /// gives "13", and zero or negative input gives "0".
    /// </summary>
    public static string Format(float number)
    {

        if (number > 1000000000000.0f)
        {
            return (number * 0.000000000001f).ToString("0.0") + "tr";
        }
        else if (number > 1000000000.0f)
        {
            return (number * 0.000000001f).ToString("0.0") + "b";
        }
        else if (number > 1000000.0f)
        {
            return (number * 0.000001f).ToString("0.0") + "m";
        }
        else if (number > 10000.0f)
        {
            return (number * 0.001f).ToString("0.0") + "k";
        }
        else if (number > 0)
        {
            return number.ToString("0");
        }
        else
        {
            return "0";
        }
    }

    /// <summary>
    /// Differs from Format(float) only below 10000, where it keeps one decimal: 2.34 gives "2.3".
    /// </summary>
    public static string FormatNetResource(float number)
    {

        if (number > 1000000000000.0f)
        {
            return (number * 0.000000000001f).ToString("0.0") + "tr";
        }
        else if (number > 1000000000.0f)
        {
            return (number * 0.000000001f).ToString("0.0") + "b";
        }
        else if (number > 1000000.0f)
        {
            return (number * 0.000001f).ToString("0.0") + "m";
        }
        else if (number > 10000.0f)
        {
            return (number * 0.001f).ToString("0.0") + "k";
        }
        else if (number > 0)
        {
            return number.ToString("0.0");
        }
        else
        {
            return "0";
        }
    }


	/// <summary>
	/// Amounts under 100 get one leading space before the sign, so ("+", 5) gives " +5" and ("+",
	/// 150) gives "+150".
	/// </summary>
	public static string FormatAmount(string plus, int amount)
	{
		if (amount < 10)
		{
			return String.Format(" {0}{1}", plus, amount);
		}
		else if(amount >= 10 && amount < 100)
		{
			return String.Format(" {0}{1}", plus, amount);
		}
		else
		{
			return String.Format("{0}{1}", plus, amount);
		}
	}


    /// <summary>
    /// Only amounts under 10 get a leading space: 7 gives " 7" and 42 gives "42".
    /// </summary>
    public static string FormatAmount(int amount)
    {
        if (amount < 10)
        {
            return String.Format(" {0}", amount);
        }
        else if (amount >= 10 && amount < 100)
        {
            return String.Format("{0}", amount);
        }
        else
        {
            return String.Format("{0}", amount);
        }
    }
}
