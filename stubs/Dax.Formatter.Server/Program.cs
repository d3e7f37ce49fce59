// Stand-in for the remote DAX formatting service: listens on 127.0.0.1 and answers the requests of
// the Dax.Formatter client (POST api/daxformatter/dax and api/daxformatter/daxmulti, JSON).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Dax.Formatter.Models;
using Newtonsoft.Json;

namespace Dax.Formatter.Server
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 5077;
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Console.WriteLine($"DAX formatter stand-in listening on http://127.0.0.1:{port}/ (set DAX_FORMATTER_URL to this address)");
            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    Handle(context);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    context.Response.StatusCode = 500;
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        private static void Handle(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath.TrimEnd('/');
            if (context.Request.HttpMethod != "POST")
            {
                context.Response.StatusCode = 405;
                return;
            }
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();

            object result;
            if (path.EndsWith("/api/daxformatter/dax", StringComparison.OrdinalIgnoreCase))
            {
                var request = JsonConvert.DeserializeObject<DaxFormatterSingleRequest>(body);
                result = Format(request.Dax, request);
            }
            else if (path.EndsWith("/api/daxformatter/daxmulti", StringComparison.OrdinalIgnoreCase))
            {
                var request = JsonConvert.DeserializeObject<DaxFormatterMultipleRequest>(body);
                result = request.Dax.Select(dax => Format(dax, request)).ToList();
            }
            else
            {
                context.Response.StatusCode = 404;
                return;
            }

            var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(result));
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        private static DaxFormatterResponse Format(string dax, DaxFormatterRequest request)
        {
            var formatter = new DaxCodeFormatter(request.ListSeparator,
                spaceAfterFunctionName: request.SkipSpaceAfterFunctionName != DaxFormatterSpacingStyle.Yes,
                maxLineLength: request.MaxLineLength == DaxFormatterLineStyle.ShortLine ? 60 : 120);
            try
            {
                return new DaxFormatterResponse { Formatted = formatter.Format(dax ?? "") };
            }
            catch (DaxSyntaxException ex)
            {
                return new DaxFormatterResponse
                {
                    Errors = { new DaxFormatterError { Line = ex.Line, Column = ex.Column, Message = ex.Message } }
                };
            }
        }
    }
}
