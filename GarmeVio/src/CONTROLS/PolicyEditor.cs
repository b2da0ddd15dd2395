/*
 * Hosts a browser view that loads a policy editor page from the connected V6 server and exchanges
 * one product's policy string with that page. The constructor finds a connected server, reads its
 * version and builds the page URL. Load registers the page's extension calls and a resource
 * handler before it navigates. Edited data comes back through UpdatePolicy, which sets force;
 * after that, timer1_Tick closes the form and FormClosing lets it close without asking to save.
 */
using System;
using System.Windows.Forms;
using Newtonsoft.Json;
using EO.WebBrowser;
using System.IO;
using EraApiWrapper;
using ESETAPI;
using System.Web.Script.Serialization;
using System.Data;
using System.Text.RegularExpressions;
using System.Runtime.Serialization.Json;

namespace GarmeVio.CONTROLS {
	public partial class PolicyEditor : Form {

		/// <summary>
		/// Policy being edited; product is its entry chosen by id, and product.policy_data.data is
		/// the string sent to and received from the page.
		/// </summary>
		private Policy policy;
		public Policy.V6.V6_Product product;
		public ERA era;
		/// <summary>
		/// Becomes true only when UpdatePolicy receives data that differs from the current string.
		/// </summary>
		public bool updated = false;

		private string eraVersion = "";
		private bool read_only = false;
		/// <summary>
		/// Once set by UpdatePolicy, FormClosing stops prompting and the timer closes the form on
		/// its next tick.
		/// </summary>
		private bool force = false;
		private string url = "";

		public PolicyEditor( Policy policy, int product_id, bool read_only = false )
		{

			// Browser defaults are set globally before InitializeComponent creates the view.
			BrowserOptions options = new BrowserOptions();
			options.TransparencyEnabled = false;
			Runtime.SetDefaultOptions( options );
			Runtime.AddLicense( "YOUR_EO_LICENSE_KEY" );

			this.policy = policy;
			this.product = policy.v6.GetProductByID( product_id );
			this.read_only = read_only;

			// Picks one connected server whose role matches either V6 role, taking the first row
			// ordered by last_connected.
			DataTable eras = DB.Query( "SELECT c.Name AS server_name, e.*, r.RoleDetectionGuid FROM plugin_eset_ra_era e INNER JOIN computers c ON e.era_id = c.ComputerID INNER JOIN "
				+ " computerroledefinitions USING ( ComputerID) INNER JOIN roledefinitions r USING (RoleDefinitionId) WHERE connected = 1 AND "
				+ "RoleDetectionGuid IN (" + Roles.Servers.V6.sql + ", "+ Roles.Servers.V6_Linux.sql + ") ORDER BY last_connected LIMIT 1"
			 );

			if ( G2_Server.isConnectionAlive() )
				G2_Server.Disconnect();

			if ( eras.Rows.Count == 1 ) {
				this.era = new ERA( eras.Rows[0] );
			}

			// If there is no live connection, the form closes here and InitializeComponent is
			// never reached.
			if ( !G2_Server.isConnectionAlive() ) {
				MessageBox.Show( "No V6 ERA servers are currently connected.\r\nVerify a V6 ERA server is configured and connected in the SOLVEREN plug-in and try again." );
				Close();
				return;
			} else {
				string serverInfo = G2_Server.Misc.RpcGetServerInfoRequest();
				G2_Server.ERAResponse res = new G2_Server.ERAResponse( Newtonsoft.Json.Linq.JToken.Parse( serverInfo ) );

				// The version goes into the URL path: era_id 12 with version "6.5" gives
				// .../V6CfgEdit/12_6.5/ce.html.
				eraVersion = res.FindPropertyValue( "productVersion", false ).ToString();

				string protocol = Global.enableSSLv6Config ? "https" : "http";
				this.url = protocol + "://" + Global.LTServerAddress + "/LabTech/Transfer/Software/SOLVEREN/V6CfgEdit/" + this.era.era_id + "_" + eraVersion + "/ce.html?f5324z";
			
				ELog.Send( "V6 Configuration Editor Opened To: {0}", url );

			}

			InitializeComponent();
		}

		/// <summary>
		/// Compares strings before storing them, and sets force even when nothing changed, so the
		/// close that follows never prompts.
		/// </summary>
		public void UpdatePolicy( string policyResult ) {
			if ( product.policy_data.data != policyResult ) {
				this.updated = true;
				this.product.policy_data.data = policyResult;
			}
			this.force = true;

			// Automatically close window when native browser finished
			webView1.Disposed += ( a, e ) => this.Close();
			webView1.Closed += ( a, e ) => this.Close();
		}

		/// <summary>
		/// The page calls host functions by name; for GetVariable the first argument picks the
		/// value, and an unknown name leaves ReturnValue unset.
		/// </summary>
		void WebView_JSExtInvoke( object sender, JSExtInvokeArgs e ) {
			string[] e_args = Array.ConvertAll<object, string>(e.Arguments, item => item.ToString());
	
			switch ( e.FunctionName ) {
				case "GetVariable":
					switch ( e.Arguments[0].ToString() ) {
						case "product":
							e.ReturnValue = this.product.value;
							break;
						case "product_name":
							e.ReturnValue = this.product.name;
							break;
						case "policy_name":
							e.ReturnValue = this.policy.name;
							break;
						case "read_only":
							e.ReturnValue = this.read_only;
							break;
						case "transaction_id":
							// The page always receives 0 here.
							e.ReturnValue = 0;
							break;
						case "policy_data":
							e.ReturnValue = this.product.policy_data.data;
							break;
					}
					return;
				case "ExportPolicy":
					// Exports only when data exists, writing a new Policy that holds just this
					// product, serialized with JavaScriptSerializer.
					if ( !string.IsNullOrEmpty( this.product.policy_data.data ) ) {
						saveFileDialog1.AddExtension = true;
						saveFileDialog1.DefaultExt = "pol";
						saveFileDialog1.Filter = "SOLVEREN Plugin Policy|*.pol";
						saveFileDialog1.ValidateNames = true;

						if ( saveFileDialog1.ShowDialog() == DialogResult.OK ) {
							Policy p = new Policy();
							p.v6.products.Add( this.product );
							JavaScriptSerializer json = new JavaScriptSerializer();
							string data = json.Serialize( p );
							if ( !string.IsNullOrEmpty( data ) ) {
								File.WriteAllText( saveFileDialog1.FileName, data );
								MessageBox.Show( "Policy Exported." );
							} else {
								MessageBox.Show( "Policy Export Failed" );
								return;
							}
						}
					} else {
						MessageBox.Show( "Policy cannot be empty, save the policy before exporting." );
					}
					// Reports true to the page even when the dialog was cancelled or the data was
					// empty.
					e.ReturnValue = true;
					break;

				case "ImportPolicy":
					openFileDialog1.Filter = "SOLVEREN Policy Export|*.pol;*.dat";
					openFileDialog1.ValidateNames = true;

					if ( openFileDialog1.ShowDialog() == DialogResult.OK ) {

						if ( System.IO.File.Exists( this.openFileDialog1.FileName ) ) {
							string text = System.IO.File.ReadAllText( openFileDialog1.FileName );
							// First tries to find a run of letters and digits, with optional
							// trailing '=', between two control characters, with product.value
							// somewhere after it; group 1 becomes the policy data.
							Regex reg = new Regex( @"[\x00-\x1F]([a-zA-Z0-9]+=*)[\x00-\x1F].*(" + this.product.value + ")" );
							Match res = reg.Match( text );

							// Always save to tester file for debugging purposes
							File.WriteAllText( Path.Combine( Path.GetTempPath(), "tester.json" ), text );

							if ( res.Success ) {
								string data = res.Groups[1].Value;
								product.policy_data.data = data;
								e.ReturnValue = true;
							} else {
								// Fallback reads the file as a JSON Policy and takes the entry
								// with the same product id; any exception is logged and reported
								// as false.
								try {
									DataContractJsonSerializer js = new DataContractJsonSerializer(typeof(Policy));
									Policy p;

									using ( System.IO.FileStream fs = System.IO.File.OpenRead( openFileDialog1.FileName ) ) {
										p = js.ReadObject(fs) as Policy;
										product.policy_data.data = p.v6.GetProductByID( product.id ).policy_data.data;
									}
									e.ReturnValue = true;
								} catch ( Exception ex ) {
									ELog.Send( "Import policy failed: {0}", ex.Message);
									e.ReturnValue = false;
								}
							}
						} else {
							e.ReturnValue = false;
						}
					} else {
						e.ReturnValue = false;
					}
					break;
			}
		}

		public void testMsg( string test ) {
			MessageBox.Show( "Test" + test );
		}

		/// <summary>
		/// Handlers are registered before Url is set, so the page can call them as soon as it
		/// loads.
		/// </summary>
		private void HTMLHelp_Load( object sender, EventArgs e ) {
					
			this.Text = "Policy Editor - " + this.policy.name;
			webView1.JSExtInvoke += new JSExtInvokeHandler( WebView_JSExtInvoke );

			webView1.RegisterResourceHandler( new ESETAPI.RPCResource( this ) );

			this.webView1.Url = this.url;
		}

		/// <summary>
		/// For an editable, unforced close, the page content is hidden while the question is shown.
		/// Yes runs the page's SavePolicy and cancels this close; No lets it proceed unsaved;
		/// Cancel shows the page again and keeps the form open.
		/// </summary>
		private void PolicyEditor_FormClosing( object sender, FormClosingEventArgs e ) {
			if ( !this.force ) {
				if ( !this.read_only ) {

					webView1.EvalScript( "$('#wrapper').addClass('hide');" );

					DialogResult res = MessageBox.Show("Do you want to save the changes to your policy?", "Saving Policy", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Asterisk );

					if ( res == DialogResult.Yes ) {
						webView1.EvalScript("SavePolicy();");
						e.Cancel = true;
					} else if ( res == DialogResult.No ) {
					} else {
						webView1.EvalScript( "$('#wrapper').removeClass('hide');" );
						e.Cancel = true;
					}
				} else {
					// If Read-Only then allow close
				}

			}
		}

		private void PolicyEditor_KeyDown( object sender, KeyEventArgs e ) {
			if ( e.KeyCode == Keys.I && e.Control ) {
				Form fs = new Form();

				fs.Size = new System.Drawing.Size( 800, 500 );
				fs.StartPosition = FormStartPosition.CenterScreen;
				Panel devPanel = new Panel();
				devPanel.Dock = System.Windows.Forms.DockStyle.Fill;
				fs.Controls.Add( devPanel );
				this.webView1.ShowDevTools( devPanel.Handle );
				fs.Show();
			}
		}

		/// <summary>
		/// Disposes the server object, then the form itself.
		/// </summary>
		private void PolicyEditor_FormClosed( object sender, FormClosedEventArgs e ) {
			this.era.Dispose();
			base.Dispose();
		}

		/// <summary>
		/// Runs every 1000 ms from start; calling Close re-enters FormClosing, where force skips
		/// the prompt.
		/// </summary>
		private void timer1_Tick( object sender, EventArgs e ) {
			if ( this.force )
				Close();
		}
	}
}
