namespace ASP;

// The site's application class (Global.asax), as the page's ApplicationInstance expects.
public class global_asax : System.Web.HttpApplication
{
}
