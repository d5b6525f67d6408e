/*
 * Abstract base for backend clients that issue typed GET requests through RESTUtil, passing the
 * application's mobile service path along with the caller's base URL, resource path and optional
 * query.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared.REST;
using DORRIVIK.Shared.Backend.RR;

namespace DORRIVIK.Shared.Backend
{
    public abstract class EDKMBackendBase
    {
        protected void PrepareBackendCall()
        {
            Random random = new Random(DateTime.Now.Millisecond);
        }

        protected Task<WebResponse<TResult>> GetAsync<TResult>(HttpClient client, String baseurl, String path, String query = null)
        where TResult : class
        {
            return RESTUtil.GetAsync<TResult>(client, baseurl, EDKMApplicationSource.Application.MobileServicePath, path, query);
        }
    }
}
