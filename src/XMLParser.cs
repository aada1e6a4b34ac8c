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
		
		string temp = "";
		
			
		aXMLString = RemoveXMLHeaderTag(aXMLString);
						
		while(aXMLString.IndexOf("</session>") > 0)
		{						
			temp = RemoveOuterTag(aXMLString, "session");						
		
			string sDate = RemoveOuterTag(temp, "date").Trim();
			int sSystem = int.Parse(RemoveOuterTag(temp, "system").Trim());
			int sAttachment = int.Parse(RemoveOuterTag(temp, "attachment").Trim());
			int sRounds = int.Parse(RemoveOuterTag(temp, "rounds").Trim());

			
			int[] sWindage = new int[sRounds];
			int[] sElevation = new int[sRounds];
			bool[] sValid = new bool[sRounds];
			string temp1;

						
			for(int i=0; i < sRounds; i++)
			{
				temp1 = RemoveOuterTag(temp, "round");
				if(i < sRounds-1)
				{
					temp = temp.Substring(temp.IndexOf("</round>") + 8);
				}

				sWindage[i] = int.Parse(RemoveOuterTag(temp1, "windage").Trim());
				sElevation[i] = int.Parse(RemoveOuterTag(temp1, "elevation").Trim());
				if(RemoveOuterTag(temp1, "valid").Trim() == "1")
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
            int nStart = nStartPos + 2 + tagname.Length;
            
            int nLenToCopy = nEndPos - nStart;            
            
            aXMLString = aXMLString.Substring(nStart, nLenToCopy);
	    }

        return aXMLString;		
	}
}
