using UnityEngine;
using System.Collections;

public class Test : MonoBehaviour
{
    public string spreadsheetKey = "YOUR_SPREADSHEET_KEY";

    IEnumerator Start()
    {

        string url = "https://spreadsheets.google.com/pub?hl=en&hl=en&key=" + spreadsheetKey + "&output=csv";
        // This assignment replaces the first, so only this url, with the configured key, is fetched.
        url = "https://docs.google.com/spreadsheets/d/e/" + spreadsheetKey + "/pub?output=csv";

    
        Debug.Log("START");
        using (WWW www = new WWW(url))
        {
            Debug.Log(www.progress);
            // Waits for the download to finish before text is read.
            yield return www;

            Debug.Log(www.text);
            WriteString(www.text);
        }
    }

    static void WriteString(string _input)
    {
    }

}
