/*
 * Base for the per-operation lookups. The constructor fetches the file's source-control state once
 * into m_state, and subclasses override ShouldApply, GetPermission and GetErrorString. The
 * defaults are cautious: not applied, MAYBE_ALLOWED, and no message.
 */
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft;


namespace Privaro.Test.Ft.VisualStudio.Cm
{
    /// <summary>
    /// This is the base class of the Lookup Classes.
    /// </summary>
    
    internal class LookupCMState {
        protected DiskObj m_file ;
        protected ClearCaseState m_state ;

        public LookupCMState(DiskObj file){
            m_file = file ;
            m_state = ClearCase.GetInstance().GetState(m_file.GetPath());
        }

        public virtual CMItemStatus GetPermission(){
            return CMItemStatus.MAYBE_ALLOWED ;
        }

        /// <summary>
        /// Joins view tags with commas, so {"a","b","c"} gives "a, b, c". An empty array throws
        /// IndexOutOfRangeException because sViews[0] is read first.
        /// </summary>
        public string BuildListForOutput(string[] sViews) {
            string sOutput = sViews[0] ;

            for (int i = 1 ; i < sViews.Length ; i++){
                sOutput += ", " + sViews[i] ;
            }
            return sOutput ;
        }

        protected bool IsSharedMap(){
            return SharedMapStats.IsSharedMap(m_file) ;
        }


        public virtual bool ShouldApply() {
            return false ;
        }

        public virtual string GetErrorString(){
            return "" ;
        }

        protected virtual bool IsSharedMapThatAffectsIcon(){
            return IsSharedMap() ;
        }
    }
}
