using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class BuildDate : MonoBehaviour{

    [Tooltip("Date/time format.")]
    public string format = "yyyy-MM-dd HH:mm";
    [Tooltip("Prefix")]
    public string prefix = "Build:\n";

    private void Start()
    {
        GetComponent<Text>().text = prefix + ToString( format );
    }

    /// <summary>
    /// Returns build assembly version
    /// </summary>
    /// <returns></returns>
	public static Version Version()
    {
        
        return Assembly.GetExecutingAssembly().GetName().Version;
    }

    /// <summary>
    /// Returns build assembly date
    /// </summary>
    /// <returns></returns>
    public static DateTime Date()
    {
        Version version = Version();
        var startDate = new DateTime( 2000, 1, 1, 0, 0, 0 );
        var date = new TimeSpan( version.Build, 0, 0, version.Revision*2 );
        return startDate.Add( date );
    }

    /// <summary>
    /// Returns build assembly time in string
    /// </summary>
    /// <param name="format">Format of date/time.</param>
    public static string ToString( string format = null )
    {
        return Date().ToString( format );
    }
}
