/*
 * Drives a three-panel license revocation dialog: a start panel asks for confirmation, a progress
 * panel shows while a background thread contacts the license server, and an end panel reports the
 * outcome. The worker resolves the server host, builds a machine mask and sends the license fields
 * in a query string. It treats any reply that parses as a date as success, then revokes the local
 * client license. Failures add values into ModuleLicense.LastErrorCode, which is reset to 0 at the
 * start of each run and later decides whether the dialog closes with OK or Cancel. Every UI change
 * made from the worker goes through the ThreadSafeProc helpers, which hand the change to the UI
 * thread with Invoke.
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Net;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
namespace ClassLicense
{
	public partial class FormRevoke : System.Windows.Forms.Form
	{
		
		// Metodi inevitabili
		
		public FormRevoke()
		{
			Load += FormRevoke_Load;
			m_thread = null;
			InitializeComponent();
		}
		private void FormRevoke_Load(object sender, EventArgs e)
		{
			LanguageInterface.ModuleLanguage.CercaControlli(this);
		}
		
		
		
		
		// Procedure dei dati
		
		private void btnAnnulla_Click(object sender, System.EventArgs e)
		{
			// Only a Yes answer closes the form, and it closes with Cancel as the result.
			if (Interaction.MsgBox(LanguageInterface.ModuleLanguage.GetValue("LIC037"), MsgBoxStyle.YesNo | MsgBoxStyle.Critical, null) == MsgBoxResult.Yes)
			{
				DialogResult = DialogResult.Cancel;
				Close();
			}
		}
		private void txtToken_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				btnNext.PerformClick();
			}
		}
		/// <summary>
		/// The same button advances the dialog: on the start panel it launches the revocation, and
		/// on the end panel it closes the form. While the progress panel shows, both buttons are
		/// disabled, so no click arrives in that state.
		/// </summary>
		private void btnNext_Click(object sender, System.EventArgs e)
		{
			if (pnlStart.Visible)
			{
				// Answering No leaves the start panel in place and starts nothing.
				if (Interaction.MsgBox(LanguageInterface.ModuleLanguage.GetValue("LIC038"), MsgBoxStyle.Critical | MsgBoxStyle.YesNo | MsgBoxStyle.Critical, null) == MsgBoxResult.No) return;
				pnlStart.Visible = false;
				pnlProgress.Visible = true;
				// Both buttons stay disabled until EndRevoke re-enables btnNext, so a running
				// revocation cannot be cancelled or started a second time.
				btnAnnulla.Enabled = false;
				btnNext.Enabled = false;
				StartRevoke();
			}
			else if (pnlEnd.Visible)
			{
				// Success means the accumulated error code is still 0. For example, a failed DNS
				// lookup leaves it at 4, so "4" differs from "0" and the dialog closes with
				// Cancel.
				if (Operators.CompareString(Conversions.ToString(ModuleLicense.LastErrorCode), "0", false) == 0)
				{
					DialogResult = DialogResult.OK;
				}
				else
				{
					DialogResult = DialogResult.Cancel;
				}
				Close();
			}
		}
		
		
		// Procedure del progresso dell'azione
		
		private void StartRevoke()
		{
			// A new thread is created only when none exists. The progress bar is reset to 0 with a
			// maximum of 3, matching the three steps ThreadSafeProc reports.
			if (m_thread == null)
			{
				m_thread = new Thread(new ThreadStart(ThreadSafeProc));
				// As a background thread it does not keep the process running when the application
				// exits.
				m_thread.IsBackground = true;
				m_thread.Priority = ThreadPriority.Normal;
				pbProgress.Minimum = 0;
				pbProgress.Value = pbProgress.Minimum;
				pbProgress.Maximum = 3;
				pbProgress.Step = 1;
				m_thread.Start();
			}
			else
			{
				// An existing thread that has finished is discarded, and the method recurses once
				// to create a new one. A thread that is still running is left alone.
				if (m_thread.IsAlive == false)
				{
					m_thread.Abort();
					m_thread = null;
					StartRevoke();
				}
			}
		}
		private void ThreadSafeProc()
		{
			try
			{
				System.Net.IPHostEntry myHost = null;
				// Resetting here makes the code reflect only this attempt; each failure branch
				// below adds its own value to it.
				ModuleLicense.LastErrorCode = 0;
				
				// Prova di collegamento a internet
				try
				{
					myHost = Dns.GetHostEntry("license.jalnotro.com");
				}
				catch (Exception)
				{
					// A lookup that throws adds 4 and ends the run; a null host entry adds 8
					// instead.
					ModuleLicense.LastErrorCode = ModuleLicense.LastErrorCode + 4;
					EndRevoke(false);
					return;
				}
				
				// Collegamento non riuscito
				if (myHost == null)
				{
					ModuleLicense.LastErrorCode = ModuleLicense.LastErrorCode + 8;
					EndRevoke(false);
					return;
				}
				ProgressbarValueChangeThreadSafeProc(1);
				
				// Mi calcolo la maschera del calcolatore
				var strMask = ModuleCrypto.Base32Encode(ModuleLicense.GetMask(null, false));
				ProgressbarValueChangeThreadSafeProc(2);
				
				// Preparo l'indirizzo Internet per l'accesso
				var strURL = string.Format("http://license.jalnotro.com/LicenseRevoke.aspx?lid={0}&cf={1}&sw={2}&m={3}", ModuleLicense.LicenseInfo.ID, ModuleLicense.LicenseInfo.CFCode, ModuleLicense.LicenseInfo.SW, strMask);
				// An empty or null reply fails the run without adding anything to the error code
				// here.
				var strBuff = ModuleCheck.GetHTTPResponse(strURL, 10000);
				if (string.IsNullOrEmpty(strBuff))
				{
					EndRevoke(false);
					return;
				}
				
				// Controllo risultato
				var dtBuff = DateTime.MinValue;
				// The reply counts as success only if it parses as a date. An unparseable reply
				// leaves dtBuff at MinValue, so 65536 is added.
				DateTime.TryParse(strBuff, out dtBuff);
				if (DateTime.Compare(dtBuff, DateTime.MinValue) != 0)
				{
					// The local license is revoked only after the server has answered with a date.
					// The bar then reaches 3, and a one-second pause keeps it visible before the
					// end panel appears.
					ModuleLicense.RevokeLicenseClient();
					ProgressbarValueChangeThreadSafeProc(3);
					Thread.Sleep(1000);
					EndRevoke(true);
				}
				else
				{
					ModuleLicense.LastErrorCode = ModuleLicense.LastErrorCode + 65536;
					EndRevoke(false);
				}
			}
			catch (Exception)
			{
				// Any other exception during the run adds 64 and reports failure.
				ModuleLicense.LastErrorCode = ModuleLicense.LastErrorCode + 64;
				EndRevoke(false);
			}
		}
		/// <summary>
		/// Runs on the worker thread, so each UI change goes through a ThreadSafeProc helper. The
		/// failure text is formatted with a line break and the numeric error code, and the code's
		/// description is printed to debug output.
		/// </summary>
		private void EndRevoke(bool _result)
		{
			if (_result)
			{
				LabelTextChangeThreadSafeProc(string.Format(LanguageInterface.ModuleLanguage.GetValue("LIC039"), Constants.vbCrLf));
			}
			else
			{
				LabelTextChangeThreadSafeProc(string.Format(LanguageInterface.ModuleLanguage.GetValue("LIC040"), Constants.vbCrLf, ModuleLicense.LastErrorCode));
				Debug.Print(ModuleLicense.GetErrorDescription(Conversions.ToInteger(ModuleLicense.LastErrorCode), typeof(ModuleLicense.eRevokeErrorCodes)));
			}
			// Properties cannot be passed by ref, so each control is copied to a local, passed in,
			// and assigned back. Assigning btnNext back goes through its setter, which removes and
			// re-adds btnNext_Click, leaving a single subscription.
			Button btn = btnNext;
			ButtonTextChangeThreadSafeProc(ref btn, LanguageInterface.ModuleLanguage.GetValue("LIC033"));
			btnNext = btn;
			btn = btnNext;
			ButtonEnableChangeThreadSafeProc(ref btn, true);
			btnNext = btn;
			Panel pnl = pnlProgress;
			PanelVisibilityChangeThreadSafeProc(ref pnl, false);
			pnlProgress = pnl;
			pnl = pnlEnd;
			PanelVisibilityChangeThreadSafeProc(ref pnl, true);
			pnlEnd = pnl;
		}
		/// <summary>
		/// Each ThreadSafeProc method follows one pattern. If InvokeRequired is true, the matching
		/// private delegate runs through Invoke, which blocks until the UI thread has applied the
		/// change. Otherwise the change is applied directly.
		/// </summary>
		private void ProgressbarValueChangeThreadSafeProc(int _val)
		{
			if (pbProgress.InvokeRequired)
			{
				ProgressbarValueChangeDelegate d = ProgrssbarValueChange;
				pbProgress.Invoke(d, new object[] { _val});
			}
			else
			{
				ProgrssbarValueChange(_val);
			}
		}
		private void ProgrssbarValueChange(int _val)
		{
			pbProgress.Value = _val;
		}
		private void LabelTextChangeThreadSafeProc(string _txt)
		{
			if (lblFine.InvokeRequired)
			{
				LabelTextChangeDelegate d = LabelTextChange;
				lblFine.Invoke(d, new object[] { _txt});
			}
			else
			{
				ProgrssbarValueChange(Conversions.ToInteger(_txt));
			}
		}
		private void LabelTextChange(string _txt)
		{
			lblFine.Text = _txt;
		}
		private void PanelVisibilityChangeThreadSafeProc(ref Panel _pnl, bool _vis)
		{
			if (_pnl.InvokeRequired)
			{
				PanelVisibilityChangeDelegate d = PanelVisibilityChange;
				_pnl.Invoke(d, new object[] { _pnl, _vis});
			}
			else
			{
				PanelVisibilityChange(ref _pnl, _vis);
			}
		}
		private void PanelVisibilityChange(ref Panel _pnl, bool _vis)
		{
			_pnl.Visible = _vis;
		}
		private void ButtonVisibilityChangeThreadSafeProc(ref Button _btn, bool _vis)
		{
			if (_btn.InvokeRequired)
			{
				ButtonVisibilityChangeDelegate d = ButtonVisibilityChange;
				_btn.Invoke(d, new object[] { _btn, _vis});
			}
			else
			{
				ButtonVisibilityChange(ref _btn, _vis);
			}
		}
		private void ButtonVisibilityChange(ref Button _btn, bool _vis)
		{
			_btn.Visible = _vis;
		}
		private void ButtonEnableChangeThreadSafeProc(ref Button _btn, bool _enab)
		{
			if (_btn.InvokeRequired)
			{
				ButtonEnableChangeDelegate d = ButtonEnableChange;
				_btn.Invoke(d, new object[] { _btn, _enab});
			}
			else
			{
				ButtonEnableChange(ref _btn, _enab);
			}
		}
		private void ButtonEnableChange(ref Button _btn, bool _enab)
		{
			_btn.Enabled = _enab;
		}
		private void ButtonTextChangeThreadSafeProc(ref Button _btn, string _txt)
		{
			if (_btn.InvokeRequired)
			{
				ButtonTextChangeDelegate d = ButtonTextChange;
				_btn.Invoke(d, new object[] { _btn, _txt});
			}
			else
			{
				ButtonTextChange(ref _btn, _txt);
			}
		}
		private void ButtonTextChange(ref Button _btn, string _txt)
		{
			_btn.Text = _txt;
		}
		
		
		// Variabili di servizio
		
		private Thread m_thread;
		/// <summary>
		/// These delegate signatures must match the setter methods that the ThreadSafeProc helpers
		/// pass to Invoke.
		/// </summary>
		private delegate void ButtonEnableChangeDelegate(ref Button _btn, bool _enab);
		private delegate void ButtonTextChangeDelegate(ref Button _btn, string _txt);
		private delegate void ButtonVisibilityChangeDelegate(ref Button _btn, bool _vis);
		private delegate void LabelTextChangeDelegate(string _txt);
		private delegate void PanelVisibilityChangeDelegate(ref Panel _pnl, bool _vis);
		private delegate void ProgressbarValueChangeDelegate(int _val);
	}
}
