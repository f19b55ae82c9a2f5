/*
 * Base page that keeps integer ids in session state under caller-chosen keys; reading a key that
 * holds no value gives 0.
 */
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;



namespace HandheldApp
{
	public class AppPage : System.Web.UI.Page
	{
    public AppPage() 
    {
    }

    protected int GetSessionId(string idType)
    {
      object objId = Session[idType];
      if (objId == null)
      {
        return 0;
      }
      return (int) objId;
    }
    protected void SaveSessionId(string idType, int value)
    {
      Session[idType] = value;
    }
  }
}
