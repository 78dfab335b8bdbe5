/*
 * Handles failed object lookups for HTML tests. When an object whose "#domain" property is "Html"
 * can't be found, the override scans the Html domain's top-level objects for any of class
 * "Html.Dialog" and sends Enter to each. It then asks the framework to find the object again, or
 * only logs a warning if no dialog turned up. CloseBrowser closes a browser and, for browsers
 * other than "MS Internet Explorer", waits for its process to exit.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using Privaro.Test.Ft.Object.Interfaces;
using Privaro.Test.Ft.Script;

namespace Superscript
{
    public abstract class HtmlScript : ExtensionScript
    {

        public HtmlScript()
        {
        }


        public override void OnObjectNotFound(Privaro.Test.Ft.Script.ITestObjectMethodState testObjectMethodState)
        {
            // Objects from any other domain get no handling here, so the framework's normal
            // not-found behaviour applies.
            if (((string)testObjectMethodState.GetTestObject().GetPropertyFromMap("#domain")).Equals("Html"))
            {
                var foundDialog = false;
                DomainTestObject[] domains = RationalTestScript.GetDomains();
                for (int i = 0; i < domains.Length; i++)
                {
                    if (((string)domains[i].GetName()).Equals("Html"))
                    {
                        TestObject[] topObjects = domains[i].GetTopObjects();
                        if (topObjects is not null)
                        {
                            try
                            {
                                for (int j = 0; j < topObjects.Length; j++)
                                {
                                    if (((string)topObjects[j].GetProperty(".class")).Equals("Html.Dialog"))
                                    {
                                        RationalTestScript.LogWarning("HtmlScript.onObjectNotFound - dismissing Html Dialog");
                                        try
                                        {
                                            // The flag is set before InputKeys, so a dialog whose
                                            // keystroke throws still triggers the retry below.
                                            foundDialog = true;
                                            var dialog = (TopLevelTestObject)topObjects[j];
                                            dialog.InputKeys("{enter}");

                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                }
                            }

                            finally
                            {
                                // This runs in finally so the top-level object references are
                                // released even if a property read throws mid-loop.
                                RationalTestScript.Unregister(topObjects);
                            }
                        }
                    }
                }

                if (foundDialog)
                    testObjectMethodState.FindObjectAgain();
                else
                {
                    RationalTestScript.LogWarning("HtmlScript.onObjectNotFound - found no Html Dialog to dismiss");
                }

            }
        }

        public void CloseBrowser(BrowserTestObject testObject)
        {
            // The name and the process are read before Close, while the browser object can still be queried.
            string browserName = Conversions.ToString(testObject.GetProperty(".browserName"));
            var pto = testObject.GetProcess();
            testObject.Close();
            // The wait has no time limit: it returns only once the process is no longer alive,
            // checking once per second.
            if (!browserName.Equals("MS Internet Explorer"))
            {
                while (pto.IsAlive()) RationalTestScript.Sleep(1.0d);
            }
        }
    }
}
