/*
 * Carries one reply to the client (a content type, text data and extra attributes) and serializes
 * it as a single XML element. Render sets the text/xml content type and writes an element of the
 * form <response type="HTML">data</response>, with the XML declaration left out and each added
 * attribute placed after type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Xml;

using AnalyzerMobile.Web.UI;

namespace AnalyzerMobile.Web.Handlers
{
    #region AjaxResponse

    public class AjaxResponse
    {
        /// <summary>
        /// Attributes keep their insertion order; a repeated name, "type" included, makes the
        /// XmlWriter throw during rendering.
        /// </summary>
        private List<KeyValuePair<string, string>> _attributes = new List<KeyValuePair<string, string>>();
        private ContentType _contentType;
        private string _data;

        public AjaxResponse()
            : this(ContentType.TEXT, String.Empty)
        {
        }

        public AjaxResponse(ContentType contentType)
            : this(contentType, String.Empty)
        {
        }

        public AjaxResponse(ContentType contentType, string data)
        {
            _contentType = contentType;
            _data = data;
        }

        public List<KeyValuePair<string, string>> Attributes
        {
            get
            {
                return _attributes;
            }
        }

        public ContentType ContentType
        {
            get
            {
                return _contentType;
            }
            set
            {
                _contentType = value;
            }
        }

        public string Data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
            }
        }

        /// <summary>
        /// Both factory properties build a new instance on every read, so a caller can add
        /// attributes or set data without affecting other responses.
        /// </summary>
        public static AjaxResponse SessionExpired
        {
            get
            {
                AjaxResponse response = new AjaxResponse();
                response.AddAttribute("sessionExpired", "true");
                return response;
            }
        }

        public static AjaxResponse Empty
        {
            get
            {
                return new AjaxResponse();
            }
        }

        public void AddAttribute(string name, string value)
        {
            _attributes.Add(new KeyValuePair<string, string>(name, value));
        }

        public void Render(HttpResponse resp)
        {
            resp.ContentType = "text/xml";
            resp.Write(GetResponseXml());
        }

        private string GetResponseXml()
        {
            StringWriter sw = new StringWriter();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;

            using (XmlWriter writer = XmlWriter.Create(sw, settings))
            {
                writer.WriteStartElement("response");
                writer.WriteAttributeString("type", _contentType.ToString());
                foreach (KeyValuePair<string, string> attribute in _attributes)
                {
                    writer.WriteAttributeString(attribute.Key, attribute.Value);
                }
                // WriteString escapes the data, so HTML payloads travel as element text that the
                // client reads back unescaped; null data renders as an empty element.
                writer.WriteString(_data ?? String.Empty);
                writer.WriteEndElement();
            }

            return sw.ToString();
        }
    }

    #endregion
}
