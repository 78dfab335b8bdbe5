using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using Privaro.Test.Ft.Vp;
using Privaro.Test.Ft.Value;
using Privaro.Test.Ft.Object.Interfaces;
using Privaro.Test.Ft.Script;
using Privaro.Test.Ft.Script.Impl;
using System.Globalization;

namespace Superscript
{
    /// <summary>
    /// Base for test scripts: timers, retrying waits, message boxes, clipboard and console dumps,
    /// and prerequisite handling.
    /// </summary>
    public abstract class ExtensionScript : RationalTestScript
    {
        public class ExtensionScriptException : Exception
        {
            public ExtensionScriptException(string s) : base(s)
            {
            } // Constructor
        } // ExtensionScriptException




        public interface IFindObject
        {
            object FindObject();
        }


        /// <summary>
        /// Thrown when a script cannot run for lack of a prerequisite; OnUnhandledException logs it
        /// as a warning, not an error.
        /// </summary>
        protected class ScriptPrerequisiteNotMetException : Exception
        {
            // throw this is a script's Tester.run() method if a prereq is missing
            // that makes it impossible to run or complete a test
            private object Extra;

            public ScriptPrerequisiteNotMetException(string Message, object Extra) : base(Message)
            {
                this.Extra = Extra;
            }

            public object GetExtraObject()
            {
                return Extra;
            }
        }

        // simple class for measuring elapsed time and timeouts.
        public class Timer
        {
            private long StartTime;

            /// <summary>
            /// Starts timing at construction.
            /// </summary>
            public Timer() => Reset();

            public virtual void Reset()
            {
                StartTime = System.DateTime.Now.Ticks;
            }

            public virtual double ElapsedTime()
            {
                long EndTime = System.DateTime.Now.Ticks;
                // 1e+7 = ticks per second
                // Ticks are 100 ns, so 25,000,000 ticks gives 2.5 seconds.
                return (EndTime - StartTime) / 10000000.0;
            }

            /// <summary>
            /// Strictly greater, so IsTimeUp(0) is false until at least one tick has passed.
            /// </summary>
            public virtual bool IsTimeUp(double Seconds) => ElapsedTime() > Seconds;
        } //  Timer



        public ExtensionScript()
        {
        } //  New


        // return script name;
        public string GetScriptName()
        {
            return ((IScriptInternal) this).GetScriptName();
        } //  getScriptName


        // ---------------- wrappers for common message boxes ------------------------
        // open a solid modal confirmation dialog and return DialogResult;

        public virtual DialogResult MsgBoxConfirm(string Message) => MessageBox.Show(Message, GetScriptName(), MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

        // wrapper for a solid modal dialog with Yes-No-Cancel buttons and question icon;

        public virtual DialogResult MsgBoxInput(string Message) => MessageBox.Show(Message, GetScriptName(), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question); // display modal dialog


        // Wrapper for a simple solid modal message box;
        public virtual void MsgBox(string Message) => MessageBox.Show(Message, GetScriptName(), MessageBoxButtons.OK, MessageBoxIcon.Information);




        // ----------------  windows system clipboard ----------------
        // get and return system clipboard text;

        public static string GetClipboardText()
        {
            var data = Clipboard.GetDataObject();
            string text = "";
            // Returns an empty string when the clipboard is empty or holds no Unicode text.
            if (data is not null)
            {
                if (data.GetDataPresent("UnicodeText")) text = Conversions.ToString(data.GetData("UnicodeText"));
            }

            return text;
        } //  getClipboardText


        // Set text to the system clipboard;

        public static void SetClipBoardText(string Text) => Clipboard.SetDataObject(Text);

        // modify a VP's actual value to be the system clipboard text;

        public virtual void ClipboardVP(string vpName)
        {
            string actual = GetClipboardText();
            // The clipboard text becomes the actual value of a manual VP, which is compared and
            // logged at once.
            var vp = VpManual(vpName, actual);
            vp.PerformTest();
        }



        // -------------------------- wait for object and wait for vp mechanism ------------

        // Wait for an object to be found;

        public virtual object WaitForObject(IFindObject finder)
        {
            // Timeouts come from the tool's find options, so waits follow the project settings.
            double maxTime = Conversions.ToDouble(RationalTestScript.GetOption("rt.time.maximum_find_object_time"));
            double delay = Conversions.ToDouble(RationalTestScript.GetOption("rt.time.find_object_delay_between_retries"));
            return WaitForObject(finder, maxTime, delay);
        } //  waitForObject;


        public virtual object WaitForObject(IFindObject finder, double maxTime, double delay)
        {
            var boTimer = new Timer();

            // tight loop until timeout or found;
            // this is necessary because the object methods don't cache healing info between calls;
            while (!boTimer.IsTimeUp(maxTime))
            {
                object result = finder.FindObject();
                if (result is not null) return result;
                RationalTestScript.Sleep(delay);
            }

            // Timing out throws instead of returning null, so callers never get a null result.
            throw new ExtensionScriptException("waitForObject timed out: " + finder.ToString());
        } //  waitForObject w/options




        // wait for Vp to compare true before timing out;

        public IFtVerificationPoint WaitForVp(IFtVerificationPoint vp, bool compareTrueEqualsPass)
        {
            double maxTime = Conversions.ToDouble(RationalTestScript.GetOption("rt.time.maximum_find_object_time"));
            double delay = Conversions.ToDouble(RationalTestScript.GetOption("rt.time.find_object_delay_between_retries"));
            return WaitForVp(vp, compareTrueEqualsPass, maxTime, delay);
        } //  waitForVp



        /// <summary>
        /// Recaptures and compares until the result equals compareTrueEqualsPass. On timeout it
        /// returns vp without throwing or logging a failure, so callers must check the result.
        /// </summary>
        public IFtVerificationPoint WaitForVp(IFtVerificationPoint vp, bool compareTrueEqualsPass, double maxTime, double delay)
        {
            var timer = new Timer();
            while (!timer.IsTimeUp(maxTime))
            {
                // The cast requires vp to be the FtVerificationPoint implementation; any other
                // IFtVerificationPoint throws InvalidCastException.
                var ftvp = (Privaro.Test.Ft.Vp.Impl.FtVerificationPoint)vp;
                ftvp.Capture();
                if (ftvp.Compare() == compareTrueEqualsPass) return ftvp;
                RationalTestScript.Sleep(delay);
            } // loop


            return vp;
        } //  waitForVp










        public IFtVerificationPoint WaitForVp(IFtVerificationPoint vp) => WaitForVp(vp, true);

        /// <summary>
        /// Waits until the VP stops matching, e.g. for content to disappear.
        /// </summary>
        public IFtVerificationPoint WaitForVpFail(IFtVerificationPoint vp) => WaitForVp(vp, false);



        public static void PrintHash(Hashtable h)
        {
            // show elements in a weakly-typed hash table;

            // SortedList prints keys in order but throws if keys are not mutually comparable.
            var sorted = new SortedList(h);
            for (int i = 0; i < sorted.Count; i++)
            {
                string value = "";
                // Null values print as an empty string.
                if (sorted.GetByIndex(i) is not null) value = sorted.GetByIndex(i).ToString();
                Console.WriteLine(sorted.GetKey(i).ToString() + " = " + value);
            }
        }

        // show all publicly visible methods and their full signatures for any arbitrary object--;

        public static void PrintMethods(Privaro.Test.Ft.Object.Interfaces.TestObject obj)
        {
            var mArray = obj.GetMethods();
            for (int i = 0; i < mArray.Length; i++)
            {
                string clsName = mArray[i].GetDeclaringClass();
                // Methods inherited from System.Object are skipped to shorten the listing.
                if (!clsName.Equals("System.Object")) Console.WriteLine(mArray[i].ToString());
            }
        }


        public virtual void PrintProperties(Privaro.Test.Ft.Object.Interfaces.TestObject tobj)
        {
            var tHash = tobj.GetProperties();



            if (tHash.Keys is not null)
            {
                // The array has one spare slot; only the first Keys.Count entries are read.
                var oArray = new object[tHash.Keys.Count + 1];
                tHash.Keys.CopyTo(oArray, 0);
                for (int i = 0; i < tHash.Keys.Count; i++)
                {
                    string val = "";
                    if (tHash[oArray[i]] is not null) val = tHash[oArray[i]].ToString();
                    Console.WriteLine("Property " + oArray[i].ToString() + " = " + val);
                }
            }
        } //  printProperties




        public virtual void PrintPropertiesAsArray(Privaro.Test.Ft.Object.Interfaces.TestObject tobj)
        {
            var tHash = tobj.GetProperties();
            if (tHash.Keys is not null)
            {
                // Same key copy as PrintProperties; output is quoted and comma-separated so it can
                // be pasted as an array literal.
                var oArray = new object[tHash.Keys.Count + 1];
                tHash.Keys.CopyTo(oArray, 0);
                for (int i = 0; i < tHash.Keys.Count; i++)
                    Console.WriteLine("\"" + oArray[i].ToString() + "\"" + ",");
            }
        } //  printPropertiesAsArray



        /// <summary>
        /// Returning true tells the framework the exception is handled, so a missing prerequisite
        /// ends the script with a warning, not an error.
        /// </summary>
        public override bool OnUnhandledException(Exception e)
        {
            // override for extension scripts to handle script prerequisite fail exceptions.
            // log the message as a warning instead of an error;
            if (e is ScriptPrerequisiteNotMetException)
            {
                var epr = (ScriptPrerequisiteNotMetException)e;
                OnScriptPrerequisiteNotMet(epr.Message, epr.GetExtraObject());
                return true;
            }
            return false;
        } //  onUnhandledException





        /// <summary>
        /// Always returns false; the result is ignored by OnUnhandledException.
        /// </summary>
        public bool OnScriptPrerequisiteNotMet(string Message, object Extra)
        {
            LogWarning("Script prerequisite not met: " + Message);
            return false;
        } //  onScriptPrerequisiteNotMet






        // common helper methods for testers;

        protected void ScriptRequiresApp(string AppName)
        {
            // Checks that the application is configured in the project, not that it is running.
            if (!RationalTestScript.IsApplicationDefined(AppName)) throw new ScriptPrerequisiteNotMetException("Application not defined: " + AppName, null);
        } //  scriptRequiresApp



        protected void ScriptRequiresLanguage(string LangCode)
        {
            string isoLang = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
            // Compares two-letter ISO codes, e.g. "en"; the match is case-sensitive.
            if (!LangCode.Equals(isoLang)) throw new ScriptPrerequisiteNotMetException("Current Locale is: " + isoLang + ", it should be: " + LangCode, null);
        }



        /// <summary>
        /// The process is killed before logging so a failed test does not leave the application
        /// running.
        /// </summary>
        public void CleanupAndLogException(ProcessTestObject pto, Exception e)
        {
            // make sure app is killed before re-throwing exception;
            try
            {
                if (pto.IsAlive()) pto.Kill();
            }
            catch (Exception)
            {
                // Errors from IsAlive or Kill are swallowed so the original exception is still
                // logged.
            }

            LogException(e);
        } //  cleanupAndLogException
    }
}
