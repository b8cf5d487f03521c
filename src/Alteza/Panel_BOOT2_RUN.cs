using System.Windows.Forms;

namespace Alteza
    {
    unsafe public partial class Panel_BOOT2_RUN : Panel_Binary_Message
        {
		Label labelStartAddr;
        TextBox textBoxStartAddr;
		


		 //--------------------------------       
			 // Constructor
			 public Panel_BOOT2_RUN()	
				 {		
				 // If building the controls throws, the panel disposes itself, because the caller
				 // gets no reference to dispose.
				 bool success = false;

				 try {
						 InitializeComponent();
						 // Set only after the controls exist, so a failed build never leaves a
						 // panel marked as able to send.
						 p_CanSet = true;
						 success = true;
					 }

				 finally
					 { if(!success) { this.Dispose(true); } }
				 }

        //-----------------------------------
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        protected override void Dispose(bool b)
            {
            if (b)
                {
                try { }
                    finally { base.Dispose(true); }
                }
            else base.Dispose(false);
            }
        		
        }

    }
