/*
 * Reads a link line and share text from standard input, checks both, then opens the Windows share
 * sheet for an invisible window and reports the outcome on standard output. Main validates the
 * input and runs the form. OnShown gets the window's DataTransferManager through COM interop and
 * shows the sheet. Requested fills the data package when the sheet asks. Exit code 2 means
 * rejected input, and 1 means a failure.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Windows.ApplicationModel.DataTransfer;
using Windows.Foundation;

internal class VoucherShare : Form
{
 readonly string text; readonly Uri url; DataTransferManager manager; Timer timer;
 /// <summary>
 /// The form is 1×1, fully transparent and kept off the taskbar, so only the share sheet shows; the
 /// form still supplies the window handle the interop calls need.
 /// </summary>
 VoucherShare(Uri link,string value){url=link;text=value;Text="OBSAVEL 상품권 공유";ShowInTaskbar=false;FormBorderStyle=FormBorderStyle.FixedToolWindow;StartPosition=FormStartPosition.CenterScreen;Width=1;Height=1;Opacity=0;}
 [ComImport,Guid("3A3DCD6C-3EAB-43DC-BCDE-45671CE800C8"),InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
 interface IDataTransferManagerInterop{DataTransferManager GetForWindow(IntPtr window,[In]ref Guid iid);void ShowShareUIForWindow(IntPtr window);}
 /// <summary>
 /// Flushes each status line so the parent process sees it at once.
 /// </summary>
 static void Report(string value){Console.WriteLine(value);Console.Out.Flush();}
 /// <summary>
 /// DataRequested is subscribed before the sheet opens so the request is not missed; the timer
 /// closes the form after two minutes either way.
 /// </summary>
 protected override void OnShown(EventArgs e)
 {base.OnShown(e);try{if(!DataTransferManager.IsSupported()){Report("UNAVAILABLE");Close();return;}IDataTransferManagerInterop interop=(IDataTransferManagerInterop)WindowsRuntimeMarshal.GetActivationFactory(typeof(DataTransferManager));Guid id=new Guid("A5CAEE9B-8708-49D1-8D36-67D25A8DA00C");manager=interop.GetForWindow(Handle,ref id);manager.DataRequested+=Requested;interop.ShowShareUIForWindow(Handle);timer=new Timer();timer.Interval=120000;timer.Tick+=(s,a)=>Close();timer.Start();}catch{Report("UNAVAILABLE");Close();}}
 /// <summary>
 /// Prints READY only after both the text and the link are set.
 /// </summary>
 private void Requested(DataTransferManager sender,DataRequestedEventArgs e)
 {try{e.Request.Data.Properties.Title="OBSAVEL 가상 상품권";e.Request.Data.Properties.Description="가상 체험용 · 실제 매장 사용 불가";e.Request.Data.SetText(text);e.Request.Data.SetWebLink(url);Report("READY");}catch{Report("UNAVAILABLE");Close();}}
 /// <summary>
 /// Unhooks the handler so the manager stops calling into the closed form.
 /// </summary>
 protected override void OnFormClosed(FormClosedEventArgs e){if(timer!=null)timer.Dispose();if(manager!=null)manager.DataRequested-=Requested;base.OnFormClosed(e);}
 [STAThread]
 static int Main()
 {
  try
  {
   // A full 4600-char buffer counts as too long. A separator index of -1 (no newline) or 0 (empty
   // first line) is rejected.
   Console.InputEncoding=new UTF8Encoding(false);char[] buffer=new char[4600];int total=0;int count;while(total<buffer.Length&&(count=Console.In.Read(buffer,total,buffer.Length-total))>0)total+=count;if(total==buffer.Length)return 2;string raw=new string(buffer,0,total);int separator=raw.IndexOf('\n');if(separator<1)return 2;Uri link;
   if(!Uri.TryCreate(raw.Substring(0,separator),UriKind.Absolute,out link)||link.Scheme!=Uri.UriSchemeHttps||!link.IsDefaultPort||link.UserInfo!=""||(link.Host!="voucher-primary.example"&&link.Host!="voucher-secondary.example")||link.Query!=""||link.Fragment!=""||!Regex.IsMatch(link.AbsolutePath,"^/neighborhood/interior-checkout/voucher/[a-zA-Z0-9_-]{43}$"))return 2;
   // The text must end with a newline plus the normalized link, so the first line must already be
   // in AbsoluteUri form.
   string value=raw.Substring(separator+1);if(value.Length>4096||!value.EndsWith("\n"+link.AbsoluteUri))return 2;
   Application.EnableVisualStyles();Application.Run(new VoucherShare(link,value));return 0;
  }
  catch{Report("UNAVAILABLE");return 1;}
 }
}
