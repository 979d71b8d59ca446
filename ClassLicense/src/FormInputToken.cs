/*
 * Drives a token activation dialog in three panel stages: input, progress and result. Register
 * checks the typed token and starts StartCheck, which runs Rtok.ThreadSafeProc on a background
 * thread with the token and EndCheck as its callback. Progress events and the final EndCheck call
 * can arrive off the UI thread, so every control change in those paths goes through the
 * thread-safe helpers, which marshal onto the form's thread when needed. btnNext acts twice: first
 * it submits the token, then, once the result panel is visible, it closes the dialog with OK or
 * Cancel based on ModuleLicense.LastErrorCode.
 */
using System;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace ClassLicense
{
	public partial class FormInputToken : Form
	{
		public FormInputToken()
		{
			Load += FormInputToken_Load;
			m_thread = null;
			m_token = string.Empty;
			InitializeComponent();
		}
		private void FormInputToken_Load(object sender, EventArgs e)
		{
			LanguageInterface.ModuleLanguage.CercaControlli(this);
			Panel pnl = pnlInput;
			// A property cannot be passed by ref, so it is copied to a local and assigned back.
			// For buttons with a Click handler, that setter unhooks and rehooks the same instance,
			// leaving one subscription. This also moves pnlInput from y=91 to the top and shrinks
			// the form.
			PanelVisibilityChangeThreadSafeProc(ref pnl, true);
			pnlInput = pnl;
			Button btn = btnDiagnostica;
			ButtonVisibilityChangeThreadSafeProc(ref btn, false);
			btnDiagnostica = btn;
			txtToken.Select();
		}

		#region "FORM"

		private void btnAnnulla_Click(object sender, System.EventArgs e)
		{
			// Only a Yes answer closes the dialog; No leaves the current stage untouched.
			if (Interaction.MsgBox(LanguageInterface.ModuleLanguage.GetValue("LIC028", ""), MsgBoxStyle.YesNo | MsgBoxStyle.Critical) == MsgBoxResult.Yes)
			{
				this.DialogResult = DialogResult.Cancel;
				this.Close();
			}
		}
		private void btnDiagnostica_Click(object sender, System.EventArgs e)
		{
			using (FormDiagnostics f = new FormDiagnostics())
			{
				f.ShowDialog();
			}
		}
		private void txtToken_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Enter goes through btnNext, so it either submits the token or closes the finished
			// dialog, depending on the stage.
			if (e.KeyChar == '\r')
			{
				btnNext.PerformClick();
			}
		}
		private void btnNext_Click(object sender, System.EventArgs e)
		{
			Register(txtToken.Text);
		}
		private void Register(string token, bool ShowForm = true)
		{
			const bool VISIBLE = true;
			// The stage is read from panel visibility. Input visible means submit; result visible
			// means close. While progress is showing, neither branch runs.
			if ((VISIBLE == pnlInput.Visible))
			{
				string t = token;
				// An empty token is ignored without a message; any other length than 8 gets an
				// error box.
				if (string.IsNullOrEmpty(t))
					return;
				if ((t.Length != 8))
				{
					Interaction.MsgBox(string.Format(LanguageInterface.ModuleLanguage.GetValue("LIC029", ""), Constants.vbCrLf), MsgBoxStyle.Critical, LanguageInterface.ModuleLanguage.GetValue("LIC001", ""));
					return;
				}
				// The token is stored before the thread starts because the worker lambda reads
				// m_token, not the argument.
				m_token = t;
				pnlInput.Visible = false;
				pnlProgress.Visible = true;
				btnAnnulla.Enabled = false;
				btnNext.Enabled = false;
				StartCheck();
			}
			else if ((VISIBLE == pnlEnd.Visible))
			{
				if ((ModuleLicense.LastErrorCode != 0))
					this.DialogResult = DialogResult.Cancel;
				else
				{
					this.DialogResult = DialogResult.OK;
				}
				this.Close();
			}
		}

		#endregion

		#region "UPDATE"

		private void StartCheck()
		{
			// A new worker is created only when none exists. A dead one is cleared and StartCheck
			// retries; a live one leaves the call with no effect.
			if ((m_thread == null))
			{
				Rtok.ProgressChange += ((_val) => ProgressbarValueChangeThreadSafeProc(_val));
				Rtok.SetLicenseValueDelegate += ModuleLicense.SetLicenseValue;
				m_thread = new Thread(() =>
						{
							Rtok.ThreadSafeProc(m_token, EndCheck);
						});
				m_thread.IsBackground = true;
				m_thread.Priority = ThreadPriority.Normal;
				pbProgress.Minimum = 0;
				pbProgress.Value = pbProgress.Minimum;
				// Progress reported through Rtok.ProgressChange must fall within 0..6, or setting
				// ProgressBar.Value throws.
				pbProgress.Maximum = 6;
				pbProgress.Step = 1;
				m_thread.Start();
			}
			else
			{
				if ((!m_thread.IsAlive))
				{
					m_thread.Abort();
					m_thread = null;
					StartCheck();
				}
			}
		}
		/// <summary>
		/// Runs as the worker's callback, so it changes controls only through the marshalling
		/// helpers.
		/// </summary>
		private void EndCheck(bool _result)
		{
			string res = string.Empty;
			Button btn;
			if (_result)
				res = string.Format(LanguageInterface.ModuleLanguage.GetValue("LIC031", ""), Constants.vbCrLf);
			else
			{
				string err = ModuleLicense.GetErrorDescription(checked((int)(ModuleLicense.LastErrorCode)), typeof(ModuleLicense.eActivationErrorCodes)).Trim();
				// When bit 0x40000000 is set, LastErrorData is read as ';'-separated fields. With
				// at least 11 fields, field 4 becomes the machine name. An 8-character field 0 is
				// rearranged from characters 0-3, 4-5 and 6-7 into "6-7/4-5/0-3".
				if (((ModuleLicense.LastErrorCode & 0x40000000) == 0x40000000))
				{
					if ((ModuleLicense.LastErrorData.Split(';').Length >= 11))
					{
						string workStation = ModuleLicense.LastErrorData.Split(';')[4];
						string dataInstall = string.Empty;
						if ((ModuleLicense.LastErrorData.Split(';')[0].Length == 8))
						{
							dataInstall = ModuleLicense.LastErrorData.Split(';')[0].Substring(6, 2) + "/" + ModuleLicense.LastErrorData.Split(';')[0].Substring(4, 2) + "/" + ModuleLicense.LastErrorData.Split(';')[0].Substring(0, 4);
						}
						res = string.Format(LanguageInterface.ModuleLanguage.GetValue("LIC032", "Errore durante l'attivazione del programma:{0}Codice già attivato in data {1} sulla macchina {2}."), Constants.vbCrLf, err + "    [" + dataInstall + "]", workStation);
					}
					else
					{
						res = string.Format(LanguageInterface.ModuleLanguage.GetValue("LIC032", ""), Constants.vbCrLf, err);
					}
				}
				else
				{
					// The diagnostics button is revealed only for errors without that bit.
					res = string.Format(LanguageInterface.ModuleLanguage.GetValue("LIC032", ""), Constants.vbCrLf, err);
					btn = btnDiagnostica;
					ButtonVisibilityChangeThreadSafeProc(ref btn, true);
					btnDiagnostica = btn;
				}
			}
			LabelTextChangeThreadSafeProc(res);
			btn = btnNext;
			// btnNext is relabelled and re-enabled so that the next click or Enter takes
			// Register's closing branch.
			ButtonTextChangeThreadSafeProc(ref btn, LanguageInterface.ModuleLanguage.GetValue("LIC033", ""));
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

		#endregion

		#region "Thread safe updates"

		private delegate void ProgressbarValueChangeDelegate(int _val);
		private void ProgressbarValueChangeThreadSafeProc(int _val)
		{
			// InvokeRequired is true on the worker thread; Invoke then blocks until the UI thread
			// has set the value.
			if (this.pbProgress.InvokeRequired)
			{
				var obj = new ProgressbarValueChangeDelegate(ProgrssbarValueChange);
				this.pbProgress.Invoke(obj, new object[] { _val });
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

		private delegate void LabelTextChangeDelegate(string _txt);
		private void LabelTextChangeThreadSafeProc(string _txt)
		{
			if (this.lblFine.InvokeRequired)
			{
				var obj = new LabelTextChangeDelegate(LabelTextChange);
				this.lblFine.Invoke(obj, new object[] { _txt });
			}
			else
			{
				LabelTextChange(_txt);
			}
		}
		private void LabelTextChange(string _txt)
		{
			lblFine.Text = _txt;
		}

		private delegate void PanelVisibilityChangeDelegate(ref Panel _pnl, bool _vis);
		private void PanelVisibilityChangeThreadSafeProc(ref Panel _pnl, bool _vis)
		{
			// Asks the form, not the control: a control never shown has no handle and, under Mono,
			// would then be created on the calling thread.
			if (this.InvokeRequired)
			{
				var obj = new PanelVisibilityChangeDelegate(PanelVisibilityChange);
				this.Invoke(obj, new object[] { _pnl, _vis });
			}
			else
			{
				PanelVisibilityChange(ref _pnl, _vis);
			}
		}
		/// <summary>
		/// Every panel shown or hidden here is moved to the top, and the form height is fixed at
		/// 180. Whichever panel is visible therefore takes the same slot.
		/// </summary>
		private void PanelVisibilityChange(ref Panel _pnl, bool _vis)
		{
			_pnl.Visible = _vis;
			_pnl.Location = new System.Drawing.Point(0, 0);
			this.Height = 180;
		}

		private delegate void ButtonVisibilityChangeDelegate(ref Button _btn, bool _vis);
		private void ButtonVisibilityChangeThreadSafeProc(ref Button _btn, bool _vis)
		{
			if (this.InvokeRequired)
			{
				// The method hands itself to Invoke; on the UI thread the second call sees
				// InvokeRequired false and sets the value.
				var obj = new ButtonVisibilityChangeDelegate(ButtonVisibilityChangeThreadSafeProc);
				this.Invoke(obj, new object[] { _btn, _vis });
			}
			else
			{
				_btn.Visible = _vis;
			}
		}
		private delegate void ButtonEnableChangeDelegate(ref Button _btn, bool _enab);
		private void ButtonEnableChangeThreadSafeProc(ref Button _btn, bool _enab)
		{
			if (_btn.InvokeRequired)
			{
				var obj = new ButtonEnableChangeDelegate(ButtonEnableChangeThreadSafeProc);
				_btn.Invoke(obj, new object[] { _btn, _enab });
			}
			else
			{
				_btn.Enabled = _enab;
			}
		}
		private delegate void ButtonTextChangeDelegate(ref Button _btn, string _txt);
		private void ButtonTextChangeThreadSafeProc(ref Button _btn, string _txt)
		{
			if (_btn.InvokeRequired)
			{
				var obj = new ButtonTextChangeDelegate(ButtonTextChangeThreadSafeProc);
				_btn.Invoke(obj, new object[] { _btn, _txt });
			}
			else
			{
				_btn.Text = _txt;
			}
		}

		#endregion

		/// <summary>
		/// Stays non-null after a run ends, so StartCheck's dead-thread branch handles a later
		/// restart.
		/// </summary>
		private Thread m_thread;
		private string m_token;
	}
}
