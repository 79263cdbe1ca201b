/*
 * Creates thread state with a default (null) WindowsIdentity, the calling thread's principal, a
 * new TaskCompletionSource and the parent thread's state object.
 */
using System;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.DalratraReports.Service.Native.Services;

namespace ReportDesignExternalTool.ReportService {
    class DesignerThreadFactoryService : ThreadFactoryService {
        protected override ThreadState CreateThreadState(System.Action action) {
            return new ThreadState(action, default(WindowsIdentity), Thread.CurrentPrincipal, new TaskCompletionSource<object>(), CreateParentThreadStateObject());
        }
    }
}
