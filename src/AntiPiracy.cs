using System;
using System.Text;
using UnityEngine;

/// <summary>
/// In web player builds, checks the page URL against allowed prefixes and opens m_bounceToURL when
/// none match.
/// </summary>
public class AntiPiracy : MonoBehaviour
{
	//Public variables
	public string [] m_permittedRemoteHosts;	//Allowed domains that are NOT localhost. If null, only localhost allowed.
	
	public bool m_permitLocalHost = true;
	
	public string [] m_permittedLocalHosts =
	{
		"file://",
		"http://localhost/",
		"http://localhost:",
		"https://localhost/",
		"https://localhost:",
	};
	
	public string m_bounceToURL; //If the host fails pirate test, where to re-forward player


	//----------------------------------
	// Class Methods
	//----------------------------------
	
	private void Start()
	{
		TestPiracy();
	}
	
	
	//Begin methods
	private bool IsValidHost (string [] hosts)
	{
		// The loop below throws if hosts is null, even in debug builds.
		if (Debug.isDebugBuild == true)
		{
			StringBuilder hostString = new StringBuilder();
			hostString.Append("Checking against list of hosts: ");
			foreach (string host in hosts)
			{
				hostString.Append(host);
				hostString.Append(",");
			}
			
			DebugConsole.Log(hostString.ToString());
		}
	
		foreach (string host in hosts)
		{	
			if (Application.absoluteURL.IndexOf(host) == 0)
			{
				return true;
			}
		}
		return false;
	}
	
	
	public bool IsValidLocalHost()
	{
		// With localhost disallowed, the local list is never consulted.
		if (m_permitLocalHost == true)
		{
			return IsValidHost(m_permittedLocalHosts);
		}
		return false;
	}
	
	public bool IsValidRemoteHost()
	{	
		return IsValidHost(m_permittedRemoteHosts);
	}
	
	public void Bounce()
	{

		Application.OpenURL (m_bounceToURL);
	}	
	
	/// <summary>
	/// The local list is tried first. A match in either list passes.
	/// </summary>
	public bool IsValidHost()
	{
		if (IsValidLocalHost())
		{
			return true;
		}
		
		if (IsValidRemoteHost())
		{
			return true;
		}
		
		return false;
	}
	
	private string CompileHosts(string [] permittedHosts)
	{
		StringBuilder validHostsString = new StringBuilder();
	
		//Permit our remote hosts
		for (int curHost = 0; curHost < permittedHosts.Length; curHost++)
		{
			validHostsString.Append("(document.location.host != '");
			
			//Strip out weird URL characters (like http://) for the host check
			string adjHost = permittedHosts[curHost];
			// The scheme is stripped because document.location.host carries none.
			if (adjHost.IndexOf("http://") == 0)
			{
				adjHost = adjHost.Substring("http://".Length);
			}
			else if (adjHost.IndexOf("https://") == 0)
			{
				adjHost = adjHost.Substring("https://".Length);
			}
			
			validHostsString.Append(adjHost);
			validHostsString.Append("')");
			// The separator goes only between entries, so there is no trailing &&.
			if (curHost < permittedHosts.Length-1)
			{
				validHostsString.Append(" && ");
			}
		}
		
		return validHostsString.ToString();
	}
	
	private void CheckWithJavaScript()
	{
		StringBuilder javaScriptCode = new StringBuilder();
		javaScriptCode.Append("if (");
				
		
		//Permitt localhost if local host is permitted
		if (m_permitLocalHost == true)
		{
			// An empty host is treated as local, alongside 'localhost'.
			javaScriptCode.Append ("(document.location.host != 'localhost') && (document.location.host != '')");
			
			// The && is added only when remote entries follow, so the condition never ends in a
			// dangling operator.
			if (m_permittedRemoteHosts.Length > 0)
			{
				javaScriptCode.Append(" && ");
			}
		}
		
		//Add remote hosts
		javaScriptCode.Append(CompileHosts(m_permittedRemoteHosts));
		
		
		//And close off the chain
		javaScriptCode.Append ("){ document.location='");
		javaScriptCode.Append (m_bounceToURL);
		javaScriptCode.Append ("'; }");
	
		if (Debug.isDebugBuild == true)
		{
			DebugConsole.Log(javaScriptCode);
		}
		// The redirect runs in the page, against the browser's own location rather than
		// Application.absoluteURL.
		Application.ExternalEval(javaScriptCode.ToString());
	}
	
	public void TestPiracy()
	{
		if (Debug.isDebugBuild == true)
		{
			DebugConsole.Log(string.Format("The absolute URL of the application is {0}", Application.absoluteURL));	
		}
		
		// Outside the Windows and OSX web players, nothing is checked or redirected.
		if (Application.platform != RuntimePlatform.WindowsWebPlayer && Application.platform != RuntimePlatform.OSXWebPlayer)
		{
			DebugConsole.Log("Testing for piracy but not in web browser, so not worrying about it.");
		}
		else if(IsValidHost() == false)		//Check hosts separately so we don't get spammed by syntax highlighter in Debug
		{
			DebugConsole.Log(string.Format("Failed valid remote host test at absolute URL {0}. Bouncing player to {1}", Application.absoluteURL, m_bounceToURL));
			
			// The page-side JavaScript check runs only when this first check passes.
			this.Bounce();
		}
		else
		{
			//Passes remote host test, so check hard coded hosts
			this.CheckWithJavaScript();
		}
	}
}
