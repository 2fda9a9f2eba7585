/*
 * Builds the ordered list of credit segments read through the static Segments property, each
 * pairing a localized role title with a description and a trailing margin string. Start fills the
 * list, and Segments returns that same list object. Literal "/n" markers in titles and
 * descriptions become platform line breaks as each segment is added.
 */
using System.Collections.Generic;

public struct CreditSegment
{
	private string title;
	private string description;
	private string margin;
	
	public CreditSegment(string _title, string _description, string _margin)
	{
		title = _title;
		description = _description;
		margin = _margin;
	}
	
	public string Title
	{
		get { return title; }
	}
	
	public string Description
	{
		get { return description; }
	}
	
	public string Margin
	{
		get { return margin; }
	}
}

public class CreditsData : MonoBehaviourSingletonPersistent<CreditsData> 
{
	private List<CreditSegment> m_Segments;
	
	public static List<CreditSegment> Segments
	{
		get { return MonoBehaviourSingletonPersistent<CreditsData>.Instance.m_Segments; }
	}
	
	private void Start()
    {
		CreateSegments();
    }
	
	private void CreateSegments()
	{
		// Reuses the existing list when rebuilding, so a reference taken earlier from Segments
		// sees the new contents.
		if (m_Segments == null)
		{
			m_Segments = new List<CreditSegment>();
		}
		else
		{
			m_Segments.Clear();
		}
		
		string title = string.Empty;
		string description = string.Empty;

		// margin1 is a single space, margin2 one line break plus a space, margin3 two line breaks
		// plus a space; role blocks use margin3 to leave a blank line between them, and honorable
		// mentions use margin2 to stay on consecutive lines.
		string margin1 = " ";
		
		string margin2 = System.Environment.NewLine + " ";
		string margin3 = System.Environment.NewLine + System.Environment.NewLine + " ";	

		
		title = TextData.GetText("TID_LEAD_PROGRAMMER");
		description = "Sam Porter";
		AddSegment(title, description, margin3);	
		
		title = TextData.GetText("TID_PRODUCER");
		description = "Kim Hollis";
		AddSegment(title, description, margin3);	
		
		title = TextData.GetText("TID_SYSTEMS_INTEGRATOR");
		description = "Noel Baxter";
		AddSegment(title, description, margin3);	
		
		title = TextData.GetText("TID_GAME_DESIGNER");
		description = "Ivo Marsh";
		AddSegment(title, description, margin3);	
		
		title = TextData.GetText("TID_3D_ART");
		// The /n markers split this description into separate lines in AddSegment.
		description = "Ruth Calder/nIvo Marsh";
		AddSegment(title, description, margin3);	
		
		title = TextData.GetText("TID_2D_ART");
		description = "Ruth Calder/nEli Dunmore/nIvo Marsh";
		AddSegment(title, description, margin3);	
		
		title = TextData.GetText("TID_SOUND_DESIGN");
		description = "Sam Porter";
		AddSegment(title, description, margin3);	
		
		title = TextData.GetText("TID_VISUAL_EFFECTS");
		description = "Sam Porter/nKim Hollis";
		AddSegment(title, description, margin3);	
		
		title = TextData.GetText("TID_HONORABLE_MENTIONS_TITLE");
		description = " ";
		AddSegment(title, description, margin1);	
		
		// Honorable mention entries have an empty title and carry only localized text.
		title = string.Empty;
		description = TextData.GetText("TID_PUBLISHERLOCALIZATIONTESTING");
		AddSegment(title, description, margin2);			
		
		title = string.Empty;
		description = TextData.GetText("TID_HONORABLE_MENTIONS_1");
		AddSegment(title, description, margin2);			
		
		title = string.Empty;
		description = TextData.GetText("TID_HONORABLE_MENTIONS_2");
		AddSegment(title, description, margin2);			
		
		title = string.Empty;
		description = TextData.GetText("TID_HONORABLE_MENTIONS_3");
		// The last segment takes the default empty margin.
		AddSegment(title, description);			
		
	}
	
	private void AddSegment(string title, string description, string margin = "")
	{
		// Applies to localized text too, so a /n inside a TextData string also becomes a line
		// break.
		title = title.Replace("/n", System.Environment.NewLine);
		description = description.Replace("/n", System.Environment.NewLine);
		
		CreditSegment segment = new CreditSegment(title, description, margin);
		m_Segments.Add(segment);
	}
}
