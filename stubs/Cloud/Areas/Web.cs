// Stand-in for the cloud API (not rebuilt here): the web pages that the app checks or opens, and the
// page the app's connectivity check asks for (a search engine's front page, GET https://www.google.com/:
// any answer of 2xx means the Internet is reachable). Other hosts are not reached (502).
namespace Cloud.StandIn.Areas
{
    public sealed class Web : IArea
    {
        public void Register(Routes routes)
        {
            routes.Add("GET", "www.google.com", "", call => Answer.Page("<html><body><form action=\"/search\"><input name=\"q\"></form></body></html>"));
            // The app's certificate check opens the account registration page over https.
            routes.Site("GET", "Account/Register", call => Answer.Page(
                "<html><body><h1>Register</h1><form method=\"post\"><input name=\"Email\"><input name=\"Password\" type=\"password\"></form></body></html>"));
        }
    }
}
