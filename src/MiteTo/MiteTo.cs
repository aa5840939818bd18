/*
 * Shared web helpers: clsCookie reads the current session through an indexer, clsCommon hashes
 * text and counts rows via SqlHelper, clsJavaScript writes inline script into the response or onto
 * a control, and getRemoteHtml downloads a page as text. The session and script helpers reach the
 * request through HttpContext.Current, so they work only while a request is being handled.
 */
using System;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using jalteMexBL;

namespace MiteTo {
    public class clsCookie {
        /// <summary>
        /// Reads go straight to the live session on every access; nothing is cached in this object.
        /// </summary>
        public readonly SessionValues CkeSession = new SessionValues();
        
        public class SessionValues {
            // The session value under key as a string; null when it is absent.
            public string this[string key] {
                get {
                    object value = HttpContext.Current.Session[key];
                    return (value == null) ? null : value.ToString();
                }
            }
        }
    }
    
    public static class clsCommon {
        public static string strMd5(string text) {
            byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text));
            // BitConverter yields dash-separated hex pairs of the 16-byte digest; removing the
            // dashes and lowering gives 32 lowercase hex characters.
            return BitConverter.ToString(hash).Replace("-", "").ToLower();
        }
        
        public static string CountTable(string name, string table, string where, string field) {
            // where is appended right after the table name, so it must be empty or start with a
            // space, as in " WHERE x=1"; when GetTable returns null, the Rows access throws
            // NullReferenceException.
            return SqlHelper.GetTable(name, "SELECT COUNT(" + field + ") FROM " + table + where).Rows[0][0].ToString();
        }
    }
    
    public static class clsJavaScript {
        private static void Write(string script) {
            HttpContext.Current.Response.Write("<script type=\"text/javascript\">" + script + "</script>");
        }
        
        public static void Show(string msg) {
            Write("alert('" + msg + "');");
        }
        
        public static void ShowAndRedirect(string msg, string url) {
            Write("alert('" + msg + "');window.location.href='" + url + "';");
        }
        
        public static void ShowAndTopRedirect(string msg, string url) {
            // top.location navigates the outermost window, leaving any frameset, whereas
            // ShowAndRedirect changes only the current window or frame.
            Write("alert('" + msg + "');top.location.href='" + url + "';");
        }
        
        public static void ShowConfirm(WebControl button, string msg) {
            // When the user picks Cancel, onclick returns false, which cancels the click and so
            // the button's postback.
            button.Attributes.Add("onclick", "return confirm('" + msg + "');");
        }
    }
}

namespace MiteTo.Acquisition {
    public static class getRemoteHtml {
        // The body of url decoded with encoding; "" when it cannot be fetched.
        public static string GetHtml(string url, string encoding) {
            try {
                using (WebClient client = new WebClient()) {
                    // An unknown encoding name makes GetEncoding throw ArgumentException, which is
                    // not a WebException and so is not turned into "".
                    client.Encoding = Encoding.GetEncoding(encoding);
                    return client.DownloadString(url);
                }
            }
            catch (WebException) {
                return "";
            }
        }
    }
}
