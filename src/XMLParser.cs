/*
 * Turns an XML string into Session objects with substring searches rather than an XML reader.
 * ParseString strips the header, takes the first session element, reads its date, system,
 * attachment and rounds values, then reads that many round elements for windage, elevation and
 * valid, and cuts past the closing session tag before looping. RemoveOuterTag does every
 * extraction and returns its input unchanged when the tag pair is missing.
 */
using UnityEngine;
using System.Collections;

public class XMLParser {
	
	public XMLParser()
	{ 
	}
		
	public Session[] ParseString(string aXMLString)
	{
		Session[] parsedSessions = new Session[0];
		
		ArrayList sessions = new ArrayList();
		Session session;
		
		string sessionString = "";
		
			
		aXMLString = RemoveXMLHeaderTag(aXMLString);
						
		// A closing tag at index 0 does not count, and parsing stops when none remains.
		while(aXMLString.IndexOf("</session>") > 0)
		{						
			sessionString = RemoveOuterTag(aXMLString, "session");						
		
			string sDate = RemoveOuterTag(sessionString, "date").Trim();
			int sSystem = int.Parse(RemoveOuterTag(sessionString, "system").Trim());
			int sAttachment = int.Parse(RemoveOuterTag(sessionString, "attachment").Trim());
			int sRounds = int.Parse(RemoveOuterTag(sessionString, "rounds").Trim());

			
			int[] sWindage = new int[sRounds];
			int[] sElevation = new int[sRounds];
			bool[] sValid = new bool[sRounds];
			string roundString;

						
			for(int i=0; i < sRounds; i++)
			{
				roundString = RemoveOuterTag(sessionString, "round");
				if(i < sRounds-1)
				{
					// Skips past the 8-character closing round tag so the next call finds the
					// following round.
					sessionString = sessionString.Substring(sessionString.IndexOf("</round>") + 8);
				}

				sWindage[i] = int.Parse(RemoveOuterTag(roundString, "windage").Trim());
				sElevation[i] = int.Parse(RemoveOuterTag(roundString, "elevation").Trim());
				// Only the exact text 1 counts as valid.
				if(RemoveOuterTag(roundString, "valid").Trim() == "1")
				{
					sValid[i] = true;
				}
				else
				{
					sValid[i] = false;
				}
			}
			
			session = new Session(sDate, sSystem, sAttachment);	
			session.addRounds(sRounds, sWindage, sElevation, sValid);
						
			sessions.Add(session);			

			// 10 is the length of the closing session tag.
			aXMLString = aXMLString.Substring(aXMLString.IndexOf("</session>")+10);			
		}
		
		parsedSessions = new Session[sessions.Count];
	
		for(int ctr = 0; ctr < parsedSessions.Length; ctr ++)
		{			
			parsedSessions[ctr] = sessions[ctr] as Session;
		}
		
		return parsedSessions;		
	}


    private string RemoveXMLHeaderTag(string aXMLString)
	{
	    int nStartPos = aXMLString.IndexOf("<?xml");
	    
	    //look for tag
	    int nEndPos = aXMLString.IndexOf("?>");
	    
	    
	    if(nStartPos > -1 && nEndPos > nStartPos)//tag found, remove 
	    {	    
            int nHeadTagLen = nEndPos + 2;
            
            aXMLString = aXMLString.Substring(nHeadTagLen);
	    }

        return aXMLString;		
	}	

	private string RemoveOuterTag(string aXMLString, string tagname)
	{
	    int nStartPos = aXMLString.IndexOf("<" + tagname + ">");
	    
	    //look for tag
	    int nEndPos = aXMLString.IndexOf("</" + tagname + ">");
	    
	    
	    if(nStartPos > -1 && nEndPos > nStartPos)//tag found, remove 
	    {	    
            // Skips the opening tag, whose length is the name plus 2: for <date>x</date>, nStart
            // is 6 and nEndPos is 7, so one character is copied.
            int nStart = nStartPos + 2 + tagname.Length;
            
            int nLenToCopy = nEndPos - nStart;            
            
            aXMLString = aXMLString.Substring(nStart, nLenToCopy);
	    }

        return aXMLString;		
	}
}
