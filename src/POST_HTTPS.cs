using UnityEngine;

using System.Net;
using System.IO;
using System.Text;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Collections.Specialized;

public class POST_HTTPS : MonoBehaviour
{
    public void PostForm(string url, int i_Horizontal, int i_Vertical, int i_Horizontal_Alt, int i_Vertical_Alt, bool i_Runmode)
    {
        // Callers pass only the host (with an optional port); the scheme and the "/post" path are
        // added here.
        url = "https://" + url + "/post";

        // This callback is process-wide, so it also governs every later HTTPS request made by the
        // app, not just this one.
        ServicePointManager.ServerCertificateValidationCallback = TrustCertificate;

        // HttpWebRequest 객체 생성
        HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
        httpWebRequest.ContentType = "application/x-www-form-urlencoded";
        httpWebRequest.PreAuthenticate = true;
        // The user name and password come from the settings POST_HTTPS_USER and POST_HTTPS_PASSWORD
        // (environment variables), not from the build.
        httpWebRequest.Credentials =
            new NetworkCredential(System.Environment.GetEnvironmentVariable("POST_HTTPS_USER"), System.Environment.GetEnvironmentVariable("POST_HTTPS_PASSWORD"));
        httpWebRequest.Method = "POST";

        NameValueCollection parameters = new NameValueCollection();
        parameters.Add("turning", i_Horizontal.ToString());
        parameters.Add("camera_x", i_Horizontal_Alt.ToString());
        parameters.Add("camera_y", i_Vertical_Alt.ToString());
        // Both motors get the same vertical value, so left and right always receive equal speed.
        parameters.Add("motor_r", i_Vertical.ToString());
        parameters.Add("motor_l", i_Vertical.ToString());
        // run_mode is sent only when true; otherwise the key is left out rather than sent as "0".
        if (i_Runmode == true) {
            parameters.Add("run_mode", "1");
        }
        StringBuilder postParams = new StringBuilder();
        foreach (string key in parameters)
        {
            postParams.AppendFormat("{0}={1}&", key, parameters[key]);
        }
        // Drops the trailing '&'. The five fixed keys are always present, so the builder is never
        // empty here.
        postParams.Length -= 1;

        // Automatically dispose the request stream.
        using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            streamWriter.Write(postParams.ToString());
        // The response is fetched and closed, so the connection is free for the next request.
        httpWebRequest.GetResponse().Close();

        Debug.Log("HTTPS " + Time.time);
    }

    // GoDaddy 인증서 검증
    private static bool TrustCertificate(object sender, X509Certificate x509Certificate, X509Chain x509Chain, SslPolicyErrors sslPolicyErrors)
    {
        // only certificates that pass the platform's chain and host name checks are accepted
        return sslPolicyErrors == SslPolicyErrors.None;
    }
}
