/*
 * String and layout helpers for game text. They shorten names, fill %U placeholders, strip text
 * down to numeric characters and add ranking suffixes. They also lay out a row of text objects
 * left, right or centered, with a measured space between items. The row layout exists for
 * tk2dTextMesh and for SysFontText with the same steps. Both versions reuse static lists, cleared
 * on each call, to hold each item's active state and width.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Handle texts adjustments, like alignment
/// </summary>

public class TextUtils {
    /// <summary>
    /// Index i in both lists matches textList[i] for the duration of one AlignText call.
    /// </summary>
    static List<bool> s_TextActiveList = new List<bool>();
    static List<float> s_TextWidthList = new List<float>();
	
	public static string GetSocialName(string text){
		// Keeps the first word plus the initial of the second, e.g. "Ana Maria Lee" gives "Ana
		// M."; an empty second word, from a double space, adds no initial.
		string[] names = text.Split(' ');
					
		string full_name = names[0];
		if(names.Length >= 2 && names[1].Length > 0){
			full_name += " " + names[1].Substring(0, 1) + ".";
		}
		
		return full_name;
	}
	
	/// <summary>
	/// Replaces every "%U" with the same parameter, e.g. "Hi %U, %U" with "Bo" gives "Hi Bo, Bo";
	/// text with no marker is returned as is.
	/// </summary>
	public static string SetParameter(string text, string parameter){
		string[] aux = text.Split(new string[]{"%U"}, System.StringSplitOptions.None);
		
		text = string.Empty;
		
		for(int i = 0; i < aux.Length; i++){
			text += aux[i];
			if(i != aux.Length - 1){
				text += parameter;
			}
		}
		return text;
	}
    
    static List<int> s_ParameterNumberList = new List<int>();
    
    /// <summary>
    /// Markers are "%U" plus one digit, and values are taken in text order rather than by that
    /// digit, e.g. "%U2 then %U1" with {"a","b"} gives "a then b". parameters needs an entry for
    /// every marker found.
    /// </summary>
    public static string SetParameters(string text, string[] parameters) {
        // Look for parameter positions
        s_ParameterNumberList.Clear();
        
        for (int i = 0; i < text.Length; i++) {
            char c = text[i];
            
            // A '%' followed by anything but 'U' skips that next character too; a '%' or "%U" at
            // the very end stops the scan.
            if (c.Equals('%')) {
                if (i + 1 == text.Length) {
                    break;
                } else {
                    c = text[i + 1];
                    if (c.Equals('U')) {
                        if (i + 2 == text.Length) { 
                            break;
                        } else {
                            c = text[i + 2];
                            string s = string.Empty;
                            s += c;
                            // The character after %U must be a digit, or int.Parse throws a
                            // FormatException.
                            int parameterNumber = int.Parse(s);
                            s_ParameterNumberList.Add(parameterNumber);
                            i += 2;
                        }
                    } else {
                        i++;
                        continue;                        
                    }
                }
            }
        }
        
        // Progressively split text, and store pieces on an array
        string[] parts;
        string[] splitter = new string[1];
        int counter = 0;
        string newString = string.Empty;
        // Each pass appends the text before the next recorded marker plus its value, then
        // continues on the remainder; leftover text is appended once every marker is used.
        while (true) {
            if (counter == s_ParameterNumberList.Count) {
                newString += text;
                break;
            }
            
            string par = "%U" + s_ParameterNumberList[counter];
            splitter[0] = par;
            // Splits on the first copy of the marker only, keeping the rest of the text whole.
            parts = text.Split(splitter, 2, System.StringSplitOptions.None);
            newString += parts[0] + parameters[counter];
            text = parts[1];
            counter++;
        }
        
        return newString;
	}
	
	/// <summary>
	/// Splits on any of the given separators and keeps empty entries, e.g. "a,,b" split on ","
	/// gives three parts.
	/// </summary>
	public static string[] SplitText(string text, string[] parameter){
		return text.Split(parameter, System.StringSplitOptions.None);
	}
	
	public static void AlignText(List<tk2dTextMesh> textList, TextAlign alignment){
        AlignText(textList, alignment, false);
    }
    
    /// <summary>
    /// textList must hold at least one item, since its first entry is used to measure the gap.
    /// </summary>
    public static void AlignText(List<tk2dTextMesh> textList, TextAlign alignment, bool extraSpace){
        
        s_TextActiveList.Clear();
        s_TextWidthList.Clear();
        
        foreach (tk2dTextMesh mesh in textList) {
            // Inactive objects are switched on so their bounds can be measured; the loop at the
            // end restores each one's own active flag.
            s_TextActiveList.Add(mesh.gameObject.activeSelf);
            mesh.gameObject.SetActive(true);
        }
        
        string textSave = textList[0].text;
		
        // The first mesh briefly shows one or two spaces, and that width becomes the gap. Commit
        // rebuilds the mesh so the bounds reflect the swap, and the second Commit restores the
        // original text.
        if (extraSpace) {
            textList[0].text = "  ";
        } else {
            textList[0].text = " ";
        }
        
		textList[0].Commit();
		
		Bounds b = BoundsUtils.GetBounds(textList[0].gameObject);
		float space = b.size.x;
		
        textList[0].text = textSave;
        textList[0].Commit();
        
		float totalWidth = 0;
		
		for(int i = 0; i < textList.Count; i++){
			if(i > 0 && i < textList.Count - 1){
				totalWidth += space;
			}
			b = BoundsUtils.GetBounds(textList[i].gameObject);
			float width = b.size.x;

			totalWidth += width;
            
            s_TextWidthList.Add(width);
		}
		
		float refX = 0, totalX = 0;
		Vector3 pos = Vector3.zero;
		switch(alignment){
		case TextAlign.Center:
			// Items are placed by their centres around the first item's x, e.g. widths 2 and 4
			// with gap 1 and first x 0 give a total of 6, so the items land at x -3 and then -3 +
			// 1 + 1 + 2 = 1.
			refX = textList[0].gameObject.transform.position.x - totalWidth / 2;
			for(int i = 0; i < textList.Count; i++){
				pos = textList[i].gameObject.transform.position;
				pos.x = refX + totalX;
				textList[i].gameObject.transform.position = pos;
                
				if(i < textList.Count - 1){
					totalX += s_TextWidthList[i] / 2 + space + s_TextWidthList[i + 1] / 2;
				}
			}
			break;
		case TextAlign.Right:
			// Right alignment works backwards from the last item's x, moving each earlier item
			// left by its own width plus the gap.
			refX = textList[textList.Count - 1].gameObject.transform.position.x;
			for(int i = textList.Count - 1; i >= 0; i--){
				pos = textList[i].gameObject.transform.position;
				pos.x = refX - totalX;
				textList[i].gameObject.transform.position = pos;
                
				totalX += s_TextWidthList[i] + space;
			}
			break;
		case TextAlign.Left:
			// Left alignment keeps the first item's x and moves each next item right by the
			// previous width plus the gap, e.g. widths 2 and 3 with gap 0.5 put the second item at
			// x + 2.5.
			refX = textList[0].gameObject.transform.position.x;
			for(int i = 0; i < textList.Count; i++){
				pos = textList[i].gameObject.transform.position;
				pos.x = refX + totalX;
				textList[i].gameObject.transform.position = pos;
				
				totalX += s_TextWidthList[i] + space;
			}
			break;
		}
        
        for (int i = 0; i < textList.Count; i++) {
            textList[i].gameObject.SetActive(s_TextActiveList[i]);
        }
	}
    
    public static void AlignText(List<SysFontText> textList, TextAlign alignment){
        AlignText(textList, alignment, false);
    }
    
    /// <summary>
    /// Same steps as the tk2dTextMesh version, but the text is swapped through the Text property,
    /// with no Commit call before measuring.
    /// </summary>
    public static void AlignText(List<SysFontText> textList, TextAlign alignment, bool extraSpace){
        s_TextActiveList.Clear();
        s_TextWidthList.Clear();
        
        foreach (SysFontText text in textList) {
            s_TextActiveList.Add(text.gameObject.activeSelf);
            text.gameObject.SetActive(true);
        }
        
        string textSave = textList[0].Text;
		
        if (extraSpace) {
            textList[0].Text = "  ";
        } else {
            textList[0].Text = " ";
        }
        
		Bounds b = BoundsUtils.GetBounds(textList[0].gameObject);
		float space = b.size.x;
		
        textList[0].Text = textSave;
        
		float totalWidth = 0;
		
		for(int i = 0; i < textList.Count; i++){
			if(i > 0 && i < textList.Count - 1){
				totalWidth += space;
			}
			b = BoundsUtils.GetBounds(textList[i].gameObject);
			float width = b.size.x;

			totalWidth += width;
            
            s_TextWidthList.Add(width);
		}
		
		float refX = 0, totalX = 0;
		Vector3 pos = Vector3.zero;
		switch(alignment){
		case TextAlign.Center:
			refX = textList[0].gameObject.transform.position.x - totalWidth / 2;
			for(int i = 0; i < textList.Count; i++){
				pos = textList[i].gameObject.transform.position;
				pos.x = refX + totalX;
				textList[i].gameObject.transform.position = pos;
                
				if(i < textList.Count - 1){
					totalX += s_TextWidthList[i] / 2 + space + s_TextWidthList[i + 1] / 2;
				}
			}
			break;
		case TextAlign.Right:
			refX = textList[textList.Count - 1].gameObject.transform.position.x;
			for(int i = textList.Count - 1; i >= 0; i--){
				pos = textList[i].gameObject.transform.position;
				pos.x = refX - totalX;
				textList[i].gameObject.transform.position = pos;
                
				totalX += s_TextWidthList[i] + space;
			}
			break;
		case TextAlign.Left:
			refX = textList[0].gameObject.transform.position.x;
			for(int i = 0; i < textList.Count; i++){
				pos = textList[i].gameObject.transform.position;
				pos.x = refX + totalX;
				textList[i].gameObject.transform.position = pos;
				
				totalX += s_TextWidthList[i] + space;
			}
			break;
		}
        
        for (int i = 0; i < textList.Count; i++) {
            textList[i].gameObject.SetActive(s_TextActiveList[i]);
        }
	}
	
	/// <summary>
	/// Keeps only digits, '.' and ',', e.g. "$1,234.50 USD" gives "1,234.50"; an empty result means
	/// the text had none of them.
	/// </summary>
	public static string CropToNumeric(string text){
		string newText = string.Empty;

		for( int i = 0; i < text.Length; i++) {
            char c = text[i];
			
			if (c == '0' ||
                c == '1' ||
                c == '2' ||
                c == '3' ||
                c == '4' ||
                c == '5' ||
                c == '6' ||
                c == '7' ||
                c == '8' ||
                c == '9' ||
                c == '.' ||
                c == ',') {
				newText += c;
			}
		}
		
		return newText;
	}
	
	/// <summary>
	/// Only 1, 2 and 3 get st, nd and rd; every other value, including 0 and negatives, gets th.
	/// </summary>
	public static string GetRankingText(int ranking){
		string str = ranking.ToString();
		switch(ranking){
		case 1:
			str += "st";
			break;
		case 2:
			str += "nd";
			break;
		case 3:
			str += "rd";
			break;
		default:
			str += "th";
			break;
		}
		return str;
	}
}
