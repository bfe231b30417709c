/*
 * Uploads text to the pastebin public API as a form-encoded POST and shows the service's reply in
 * an output element. The text is handed in through Initialize. The upload button maps the chosen
 * expiry label to an API code and always asks for fsharp highlighting. On hover the output turns
 * blue. When clicked, it opens its text in the default handler if it parses as an absolute http or
 * https address.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Net;
using System.Web;
using System.IO;
using System.Text;
using System.Diagnostics;

namespace Funtastic.Windows
{
    /// <summary>
    /// Interaction logic for Pastebin.xaml
    /// </summary>
    public partial class Pastebin : Window
    {
        public Pastebin()
        {
            InitializeComponent();
           
        }
        private string _pasteText = "";
        /// <summary>
        /// Without this call the paste text stays empty, and PasteText returns an empty string
        /// without sending a request.
        /// </summary>
        public void Initialize(string pasteText)
        {
            _pasteText = pasteText;
        }

        /// <summary>
        /// Labels not listed fall back to N, for example an empty or unexpected selection.
        /// </summary>
        public string GetExpirationString(string txt)
        {
            switch (txt)
            {
                case "10 Minutes": return "10M";
                case "1 Hour": return "1H";
                case "1 Day": return "1D";
                case "1 Month": return "1M";
                default: return "N";
            }
        }

        //name=myname, text=mytext, expiration={N,10M,1H,1D,1M}, highlight={text,fsharp}
        public string PasteText(string name, string text, string expiration, string highlight)
        {   if(name=="")
                name="<PastebinUploader>";
            // Empty arguments take defaults: a placeholder name, one-day expiry and plain-text
            // highlighting. Only empty text ends the call early, with an empty result.
            if (expiration == "")
                expiration="1D";
            if (highlight == "")
                highlight = "text";
            if (text == "")
                return "";
            try
            {
                string query = "";
                // Only the text and the name are URL-encoded. The format and expiry values are
                // inserted as given, so they must already be valid form values.
                query += "paste_code=" + HttpUtility.UrlEncode(text);
                query += "&paste_format=" + highlight;
                query += "&paste_name=" + HttpUtility.UrlEncode(name);
                query += "&paste_expire_data=" + expiration;

                // ASCII encoding is enough here because the URL-encoded query contains only ASCII
                // characters.
                byte[] requestBytes = new ASCIIEncoding().GetBytes(query);
                WebRequest req = HttpWebRequest.Create("http://pastebin.com/api_public.php");
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";
                // ContentLength must equal the byte count written to the request stream below.
                req.ContentLength = requestBytes.Length;

                Stream requestStream = req.GetRequestStream();
                requestStream.Write(requestBytes, 0, requestBytes.Length);
                requestStream.Close();

                WebResponse webres = req.GetResponse();
                requestStream = webres.GetResponseStream();
                var sr = new StreamReader(requestStream);
                // The body is returned unchanged, whether it is a paste link or an error text from
                // the service.
                query = sr.ReadToEnd();
                sr.Close();
                requestStream.Close();
                return query;
            }
            catch (Exception ex)
            {
                // A network or I/O failure shows its message in the output label.
                return ex.Message;
            }

        }

    

      
       
      
        private void btn_Upload_Click(object sender, RoutedEventArgs e)
        {
            // The result replaces the output text, and the click handler then treats it as a link
            // if it parses as one.
            _output.Text = PasteText(_name.Text, _pasteText, GetExpirationString(_expirationDate.SelectedItem.ToString()), "fsharp");
        }

        private void _output_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri link;
            // The scheme check stops non-web text, such as an error message or a file path, from
            // being launched.
            if (Uri.TryCreate(_output.Text, UriKind.Absolute, out link) && (link.Scheme == Uri.UriSchemeHttp || link.Scheme == Uri.UriSchemeHttps))
                Process.Start(link.AbsoluteUri);
        }

        private void _output_MouseEnter(object sender, MouseEventArgs e)
        {
            _output.Foreground = new SolidColorBrush(Colors.Blue);
        }

        private void _output_MouseLeave(object sender, MouseEventArgs e)
        {
            _output.Foreground = new SolidColorBrush(Colors.Black);
        }
    }
}
