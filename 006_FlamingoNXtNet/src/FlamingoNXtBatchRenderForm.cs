/*
 * Declares a Windows Forms form for batch rendering whose only member is an empty constructor.
 */
namespace FlamingoNXtNet
{
   #region Using directives

   using System.Windows.Forms;
   using MIROZO.OpenNURBS;
   using MIROZO.Rhino;

   #endregion

   public class FlamingoNXtBatchRenderForm : System.Windows.Forms.Form
   {
       #region Constructor

       public FlamingoNXtBatchRenderForm()
       { }

       #endregion
   }
}
