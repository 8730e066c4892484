/*
 * Picks a handler for a request by matching the URL, without its first character, against the
 * regular-expression keys of the HandlerConfiguration section. A "jump" entry rewrites the URL
 * with the entry's Redirect pattern, cuts off any query string and compiles the result as a page
 * through the base factory. A "type" entry creates an instance of the named handler type. A URL
 * that matches nothing falls through to the base factory unchanged.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Text.RegularExpressions;
using System.Web;

namespace Ralrotix.Web.HttpHandlers
{
    public sealed class UrlReWriteHandlerFactory : BaseHttpHandlerFactory
    {
        private static Hashtable _hTable = null;
        private static Hashtable hTable
        {
            get
            {
                // The section is read on first use and then cached in a static field shared by
                // every request.
                if (_hTable == null)
                {
                    _hTable = ConfigurationManager.GetSection("HandlerConfiguration") as Hashtable;
                }
                return _hTable;
            }
        }

        public override IHttpHandler GetHandler(HttpContext context, string requestType, string url, string path)
        {
            string searchValue = url.Substring(1);
            // Hashtable order is undefined, so when several keys match, which one is tried first
            // cannot be predicted; the first match that yields a handler wins.
            foreach (DictionaryEntry userReWrite in hTable)
            {
                if (Regex.IsMatch(searchValue, userReWrite.Key.ToString(), RegexOptions.IgnoreCase))
                {
                    Hashtable rewrite = userReWrite.Value as Hashtable;

                    if (rewrite["type"].ToString().ToLower().Equals("jump"))
                    {
                        // Example: key ^news/(\d+)$ with Redirect News.aspx?id=$1 turns news/5
                        // into News.aspx?id=5, which the cut below reduces to News.aspx.
                        string redirectValue = Regex.Replace(searchValue, userReWrite.Key.ToString(), rewrite["Redirect"].ToString(), RegexOptions.IgnoreCase);
                        int i = redirectValue.IndexOf('?');
                        if (i > -1)
                        {
                            redirectValue = redirectValue.Substring(0, i);
                        }

                        return base.GetHandler(context, requestType, redirectValue, path);
                    }
                    else if (rewrite["type"].ToString().ToLower().Equals("type"))
                    {
                        // If the type cannot be found or is not an IHttpHandler, the loop moves on
                        // to the next key.
                        Type type = Type.GetType(rewrite["Redirect"].ToString());
                        if (type != null)
                        {
                            object obj = Activator.CreateInstance(type);
                            if (obj is IHttpHandler)
                            {
                                return (IHttpHandler)obj;
                            }
                        }
                    }

                }
            }
            return base.GetHandler(context, requestType, url, path);
        }
    }
}
