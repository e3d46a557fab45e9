// Stand-in for the maker's framework (IwbZero), written from its callers: a blocking HTTP POST that returns the response text.
using System;
using System.Net.Http;
using System.Text;
using IwbZero.ToolCommon.LogHelpers;

namespace IwbZero.ToolCommon
{
    public static class HttpHelper
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        /// <summary>Posts the text as JSON; an address without a scheme is taken as http. Returns the body, or null when the call fails.</summary>
        public static string RequestPost(string url, string data)
        {
            try
            {
                if (!url.Contains("://")) url = "http://" + url;
                using (var content = new StringContent(data ?? "", Encoding.UTF8, "application/json"))
                using (var response = Client.PostAsync(url, content).GetAwaiter().GetResult())
                {
                    return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                }
            }
            catch (Exception e)
            {
                LogHelper.LogError(typeof(HttpHelper), e);
                return null;
            }
        }
    }
}
