// Stand-in for Windows' share broker (WinRT), which exists only on Windows: only the members that
// VoucherShare calls. Its share sheet writes what the program handed it to standard error.
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Windows.ApplicationModel.DataTransfer;

namespace Windows.Foundation
{
 public delegate void TypedEventHandler<TSender,TResult>(TSender sender,TResult args);
}
namespace Windows.ApplicationModel.DataTransfer
{
 public class DataPackagePropertySet{public string Title{get;set;}public string Description{get;set;}}
 public class DataPackage
 {
  public DataPackagePropertySet Properties{get;}=new DataPackagePropertySet();string text;Uri link;
  public void SetText(string value){text=value;}public void SetWebLink(Uri value){link=value;}
  internal void Show(){Console.Error.WriteLine(Properties.Title+"\n"+Properties.Description+"\n"+text+"\n"+link);}
 }
 public class DataRequest{public DataPackage Data{get;}=new DataPackage();}
 public class DataRequestedEventArgs{public DataRequest Request{get;}=new DataRequest();}
 public class DataTransferManager
 {
  /// <summary>
  /// Fixed true here; Windows reports whether the device supports sharing.
  /// </summary>
  public static bool IsSupported(){return true;}
  public event Windows.Foundation.TypedEventHandler<DataTransferManager,DataRequestedEventArgs> DataRequested;
  internal void ShowShareUI(){var e=new DataRequestedEventArgs();if(DataRequested!=null)DataRequested(this,e);e.Request.Data.Show();}
 }
}
namespace System.Runtime.InteropServices.WindowsRuntime
{
 public static class WindowsRuntimeMarshal
 {
  /// <summary>
  /// Ignores the type and returns a proxy that accepts any cast, unlike Windows, which returns the
  /// requested class's activation factory.
  /// </summary>
  public static object GetActivationFactory(Type type){return new Broker().GetTransparentProxy();}
  class Broker:RealProxy,IRemotingTypeInfo
  {
   static readonly Dictionary<IntPtr,DataTransferManager> managers=new Dictionary<IntPtr,DataTransferManager>();
   public Broker():base(typeof(MarshalByRefObject)){}
   public string TypeName{get;set;}
   public bool CanCastTo(Type type,object o){return true;}
   public override IMessage Invoke(IMessage message)
   {
    var call=(IMethodCallMessage)message;var window=(IntPtr)call.Args[0];DataTransferManager manager;
    if(!managers.TryGetValue(window,out manager))managers[window]=manager=new DataTransferManager();
    if(call.MethodName=="ShowShareUIForWindow")manager.ShowShareUI();
    return new ReturnMessage(call.MethodName=="GetForWindow"?manager:null,null,0,call.LogicalCallContext,call);
   }
  }
 }
}
