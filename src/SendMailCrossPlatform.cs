/*
 * Opens the platform mail client with a prefilled mailto link.
 */
using UnityEngine;

public class SendMailCrossPlatform
{
    public static void SendEmail (string email, string subject, string body)
    {
        subject = MyEscapeURL(subject);
        body = MyEscapeURL(body);
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
   }
    static public string MyEscapeURL (string url)
    {
        // EscapeURL encodes spaces as '+', which mailto reads literally, so they become %20.
        return WWW.EscapeURL(url).Replace("+","%20");
    }
}
