/*
 * Static number helpers: an even test, Roman numerals for one to ten, and zero-padding of integers
 * to a minimum digit count.
 */
using UnityEngine;

/// <summary>
/// Handles Number calculation
/// </summary>

public class NumberUtils {
	public static bool IsEven(int value){
		return (value % 2) == 0;
	}
	
	/// <summary>
	/// Only 1 to 10 map to numerals; zero, negatives and anything above ten give an empty string.
	/// </summary>
	public static string NumberToRoman(int number){
		switch(number){
		case 1:
			return "I";
		case 2:
			return "II";
		case 3:
			return "III";
		case 4:
			return "IV";
		case 5:
			return "V";
		case 6:
			return "VI";
		case 7:
			return "VII";
		case 8:
			return "VIII";
		case 9:
			return "IX";
		case 10:
			return "X";
		default:
			return string.Empty;
		}
	}
    
    static string m_Text = string.Empty;
    
    /// <summary>
    /// Prepends zeros until the digits reach minDigits, e.g. 7 with minDigits 3 gives "007"; longer
    /// numbers come back unchanged.
    /// </summary>
    public static string NumberToString(int number, int minDigits) {
        m_Text = string.Empty;
        string numberString = number.ToString();
        int numberCount = minDigits - numberString.Length;
        if (numberCount > 0) {
            for (int i = 0; i < numberCount; i++) {
                m_Text += "0";
            }
        }
        m_Text += numberString;
        return m_Text;
    }
}
