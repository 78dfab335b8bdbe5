/*
 * Drives a recorded GUI session against the ordering application. It starts the app, opens a
 * composer node in the tree, orders an album with card and expiry details, checks the tree and an
 * order-status window against stored verification points, then orders a second album and closes
 * the app. The second order also passes through the member logon dialog.
 */
#region

using Privaro.Test.Ft.Object.Interfaces;
using Privaro.Test.Ft.Script;
using Privaro.Test.Ft.Vp;

#endregion

public class Classics : ClassicsHelper
{
    #region Constructors

    #endregion

    #region Methods

    public object TestMain(object[] args)
    {
        RationalTestScript.StartApp("ClassicsJavaA");
        // Expanding the composer node first lets the next click reach the album leaf by its path.
        Tree2().Click(SubitemFactory.AtPath("Composers->Haydn->Location(PLUS_MINUS)"));
        Tree2().Click(SubitemFactory.AtPath("Composers->Haydn->Symphonies Nos. 94 & 98"));
        PlaceOrder().Click();
        OK().Click();
        // Each text field is clicked at a point inside it to focus it before characters are typed
        // into its window.
        CardNumberIncludeTheSpacesText().Click(SubitemFactory.AtPoint(45, 12));
        PlaceAnOrder().InputChars("7777777777777777");
        ExpirationDateText().Click(SubitemFactory.AtPoint(25, 6));
        PlaceAnOrder().InputChars("07/07");
        PlaceOrder2().Click();
        OK2().Click();
        Tree2().PerformTest(Classics_treeVP());
        Jmb().Click(SubitemFactory.AtPath("Order"));
        Jmb().Click(SubitemFactory.AtPath("Order->View Existing Order Status..."));
        OK3().Click();
        OrderForTrentCulpito().PerformTest(OrderForTrentCulpito_standaVP());
        Close().Click();
        Tree2().Click(SubitemFactory.AtPath("Composers->Schubert->Location(PLUS_MINUS)"));
        Tree2().Click(SubitemFactory.AtPath("Composers->Schubert->String Quartets Nos. 4 & 14"));
        PlaceOrder().Click();
        // After this second Place Order click, the password is entered and remember-password is
        // selected before OK.
        PasswordText().Click(SubitemFactory.AtPoint(84, 10));
        MemberLogon().InputChars("xxxx");
        RememberPassword().ClickToState(RationalTestScript.SELECTED);
        OK().Click();
        CardNumberIncludeTheSpacesText().Click(SubitemFactory.AtPoint(75, 11));
        PlaceAnOrder().InputChars("7777777777777777");
        ExpirationDateText().Click(SubitemFactory.AtPoint(30, 5));
        PlaceAnOrder().InputChars("07/07");
        PlaceOrder2().Click();
        OK2().Click();
        // The app is closed with the ANY and MAY_EXIT flags; the script returns null since it has
        // no result.
        ClassicsJava(RationalTestScript.ANY, RationalTestScript.MAY_EXIT).Close();
        return null;
    }

    #endregion
}
