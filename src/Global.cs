// The application class the page's ApplicationInstance property names (there is no Global.asax).
namespace ASP
{
    public class global_asax : System.Web.HttpApplication
    {
    }
}
