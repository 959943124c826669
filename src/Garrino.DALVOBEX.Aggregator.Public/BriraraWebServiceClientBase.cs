/*
 * Base for clients of a SOAP 1.2 web service that keeps its session in cookies. OpenSession posts
 * a login with a fresh cookie container and keeps that container as the session; later calls reuse
 * it. CloseSession sends a logout only when a session exists, then forgets the session either way.
 * Every call goes through WebServiceCall, which posts the body and passes the response to a parser
 * supplied by the caller. Server faults whose text names access denied or an invalid session
 * become specific exceptions, and an invalid session also clears the cookies.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Exceptions;
using Garrino.DALVOBEX.Aggregator.Public.Properties;

namespace Garrino.DALVOBEX.Aggregator.Public
{
    /// <summary>
    /// Основа клиента веб-сервиса: адрес, прокси, сессия в cookie и вызов методов по SOAP 1.2.
    /// </summary>
    public abstract class BriraraWebServiceClientBase : ImmortalMarshalByRefObject
    {
        private const string SERVICE_NAMESPACE = "http://newswire.example/NewsWebService";
        private const string ACCESS_DENIED_FAULT = "AccessDenied";
        private const string SESSION_INVALID_FAULT = "SessionInvalid";

        protected string webServiceUrl;
        protected IWebProxy proxy;
        /// <summary>
        /// Null when no session is open; OpenSession sets it, and CloseSession or an
        /// invalid-session fault clears it.
        /// </summary>
        protected CookieContainer sessionCookies;

        protected BriraraWebServiceClientBase(string webServiceUrl, IWebProxy proxy)
        {
            this.webServiceUrl = webServiceUrl;
            this.proxy = proxy;
        }

        /// <summary>
        /// Сессия открыта: сервер выдал её cookie.
        /// </summary>
        public bool IsAuthentificated
        {
            // A container into which the server put no cookie does not count as authenticated, so
            // a login that returns no cookie makes OpenSession return false.
            get { return sessionCookies != null && sessionCookies.Count > 0; }
        }

        public void UpdateProxy(IWebProxy proxy)
        {
            this.proxy = proxy;
        }

        /// <summary>
        /// Открывает сессию; неверные имя или пароль дают WebServiceAccessDeniedException.
        /// </summary>
        public bool OpenSession(string userName, string password)
        {
            var cookies = new CookieContainer();
            // The user name and password are XML-escaped before they go into the template; the
            // two-letter code of the UI language is passed as the second argument.
            string request = string.Format(Settings.Default.OpenSessionRequest,
                Escape(userName), CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, Escape(password));

            // The response body is ignored; success is judged only by the cookies the server sets.
            WebServiceCall(response => true, CreateRequest(cookies), "OpenSession", request);
            // This line is reached only if the call did not throw, so a failed login keeps the
            // previous session container.
            sessionCookies = cookies;
            return IsAuthentificated;
        }

        public void CloseSession()
        {
            if (IsAuthentificated)
            {
                WebServiceCall(response => true, CreateRequest(sessionCookies), "CloseSession", Settings.Default.CloseSessionRequest);
            }

            // The cookies are dropped even when no logout was sent; if the logout call throws,
            // this line is not reached and the session stays.
            sessionCookies = null;
        }

        /// <summary>
        /// Отправляет запрос методу methodName и разбирает ответ; ошибку сервера переводит
        /// в исключение через ProcessWebException.
        /// </summary>
        protected T WebServiceCall<T>(Func<HttpWebResponse, T> processResponse, HttpWebRequest request, string methodName, string requestBody)
        {
            request.Method = "POST";
            // The SOAP action travels in the content type: for methodName OpenSession, the action
            // is SERVICE_NAMESPACE followed by /OpenSession.
            request.ContentType = string.Format("application/soap+xml; charset=utf-8; action=\"{0}/{1}\"", SERVICE_NAMESPACE, methodName);
            // Without a proxy, the request keeps its default proxy setting.
            if (proxy != null)
            {
                request.Proxy = proxy;
            }

            byte[] body = Encoding.UTF8.GetBytes(requestBody);
            // The length is the UTF-8 byte count, which differs from the string length for
            // Cyrillic text: "да" is 2 characters but 4 bytes.
            request.ContentLength = body.Length;

            try
            {
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }

                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    // The response is disposed once the parser returns, so the parser must read
                    // everything it needs inside the delegate.
                    return processResponse(response);
                }
            }
            catch (WebException ex)
            {
                // Failures that bring no server response, such as connection errors, are rethrown
                // unchanged.
                if (ex.Response == null)
                {
                    throw;
                }

                string content;
                using (var reader = new StreamReader(ex.Response.GetResponseStream()))
                {
                    content = reader.ReadToEnd();
                }

                // Fault text that ProcessWebException does not recognize falls through, and the
                // original WebException is rethrown.
                var webServiceException = ProcessWebException(content);
                if (webServiceException != null)
                {
                    throw webServiceException;
                }

                throw;
            }
        }

        /// <summary>
        /// Ошибка входа — WebServiceAccessDeniedException; неизвестная сессия —
        /// WebServiceSessionInvalidException, и сессия сбрасывается. Иначе null.
        /// </summary>
        protected virtual WebServiceException ProcessWebException(string exceptionContent)
        {
            if (string.IsNullOrEmpty(exceptionContent))
            {
                return null;
            }

            // The check is a plain substring search over the whole fault text. Access denied is
            // tested before session invalid, so text that contains both yields the access-denied
            // exception.
            if (exceptionContent.Contains(ACCESS_DENIED_FAULT))
            {
                return new WebServiceAccessDeniedException();
            }

            if (exceptionContent.Contains(SESSION_INVALID_FAULT))
            {
                // Clearing the cookies makes IsAuthentificated false, so a later CloseSession
                // sends nothing.
                sessionCookies = null;
                return new WebServiceSessionInvalidException();
            }

            return null;
        }

        private HttpWebRequest CreateRequest(CookieContainer cookies)
        {
            var request = (HttpWebRequest)WebRequest.Create(webServiceUrl);
            request.CookieContainer = cookies;
            return request;
        }

        private static string Escape(string value)
        {
            // Null becomes an empty string, and characters such as < and & become XML entities, so
            // the value cannot break the request markup.
            return System.Security.SecurityElement.Escape(value ?? string.Empty);
        }
    }
}
