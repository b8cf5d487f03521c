/*
 * Message panel declaring three label fields; its constructor is empty and creates no controls.
 */
using System.Windows.Forms;

namespace Alteza
{
    public class Panel_FIX_TEST : Panel_Binary_Message
    {
        Label labelTarget;
        Label labelSignal;
        Label labelPositionFix;
        public Panel_FIX_TEST()
        {

        }
    }

}
