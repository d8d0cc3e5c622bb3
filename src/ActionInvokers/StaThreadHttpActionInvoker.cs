/*
 * Routes Web API actions marked with STAThreadAttribute onto the STA scheduler through
 * StartNewSta, and unwraps the nested task so the caller awaits the action's own response. All
 * other actions take the normal invoker path.
 */
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http.Controllers;

namespace Cydebex.Interop.ActionInvokers
{
    public class StaThreadHttpActionInvoker : ApiControllerActionInvoker
    {
        public override Task<HttpResponseMessage> InvokeActionAsync(HttpActionContext context, CancellationToken cancellationToken)
        {
            if (context.ActionDescriptor.GetCustomAttributes<System.STAThreadAttribute>().Any())
            {
                return Task.Factory.StartNewSta(() => base.InvokeActionAsync(context, cancellationToken)).Unwrap();
            }

            return base.InvokeActionAsync(context, cancellationToken);
        }
    }
}
