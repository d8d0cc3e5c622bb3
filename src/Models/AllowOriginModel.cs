using System;

namespace Cydebex.Interop.Models
{
    /// <summary>
    /// A web origin and whether it may call the API.
    /// </summary>
    public class AllowOriginModel
    {
        public Uri Url { get; set; }

        public bool Allowed { get; set; }
    }
}
