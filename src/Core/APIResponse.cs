namespace ActionRadar.Core.Responses
{
    /// <summary>
    /// A reply of the API: its status, OK or ERROR, and the token of a login.
    /// </summary>
    public class APIResponse
    {
        public string status { get; set; }
        public string token { get; set; }
    }
}
