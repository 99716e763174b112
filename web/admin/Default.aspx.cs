/*
 * Signs a user in by comparing the entered password with each user record found for the entered
 * email, storing the first match in session and redirecting to setup.
 */
using System;
using framework_business;
using framework_library;

public partial class admin_Default : System.Web.UI.Page
{
    protected void btnSignIn_Click(object sender, EventArgs e)
    {
        try
        {
            foreach (oUser _user in xData.GetTypedByCriteriaSpecific("recId", typeof(oUser), "email", txtEmail.Value, "", "pal_"))
            {
                if (_user.password == txtPassword.Value)
                {
                    Session["user"] = _user;
                    // False skips aborting the request, so the return is what keeps the failure
                    // message below from showing.
                    Response.Redirect("/admin/setup.aspx", false);
                    return;
                }
            }
            // Reached when no record has this email or none has this password, and the message
            // doesn't say which.
            pnlResult.Visible = true;
            lblResult.Text = "The email address or password is not correct.";
        }
        catch (Exception error)
        {
            exception.HandleException("SignIn:", System.Reflection.MethodInfo.GetCurrentMethod().Name, error.Message, txtEmail.Value);
            Response.Redirect("/error", false);
        }
    }
}
