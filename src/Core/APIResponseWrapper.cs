using System;
using ActionRadar.Core.Responses;
using Newtonsoft.Json;

namespace ActionRadar.Core.Helpers
{
    /// <summary>
    /// Reads a reply of the API.
    /// </summary>
    public class APIResponseWrapper
    {
        private readonly APIResponse _response;

        public APIResponseWrapper(string response)
        {
            _response = JsonConvert.DeserializeObject<APIResponse>(response);
        }

        public bool IsOK
        {
            get { return _response != null && _response.status == "OK"; }
        }

        /// <summary>
        /// The token of a login; throws when the reply has none.
        /// </summary>
        public string LoginToken
        {
            get
            {
                if (string.IsNullOrEmpty(_response?.token))
                {
                    throw new InvalidOperationException("The reply holds no login token.");
                }
                return _response.token;
            }
        }
    }
}
