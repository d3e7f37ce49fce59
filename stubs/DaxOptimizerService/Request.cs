// Stand-in for the DAX Optimizer service: one HTTP request as the routes read it (JSON and
// multipart/form-data bodies).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace DaxOptimizerService
{
    internal sealed class Request
    {
        private readonly byte[] _body;
        private readonly string? _contentType;

        public Request(HttpListenerRequest request)
        {
            Method = request.HttpMethod;
            Path = request.Url.AbsolutePath;
            Query = request.QueryString;
            Headers = request.Headers;
            _contentType = request.ContentType;
            using var buffer = new MemoryStream();
            request.InputStream.CopyTo(buffer);
            _body = buffer.ToArray();
        }

        public string Method { get; }

        public string Path { get; }

        public NameValueCollection Query { get; }

        public NameValueCollection Headers { get; }

        public JObject ReadJson() => _body.Length == 0 ? new JObject() : JObject.Parse(Encoding.UTF8.GetString(_body));

        /// <summary>Parts of a multipart/form-data body by name.</summary>
        public Dictionary<string, Part> ReadMultipart()
        {
            var parts = new Dictionary<string, Part>(StringComparer.Ordinal);
            var boundaryParameter = _contentType?.Split(';').Select(p => p.Trim()).FirstOrDefault(p => p.StartsWith("boundary=", StringComparison.OrdinalIgnoreCase));
            if (boundaryParameter == null)
            {
                return parts;
            }

            var delimiter = Encoding.ASCII.GetBytes("--" + boundaryParameter.Substring(9).Trim('"'));
            var position = IndexOf(_body, delimiter, 0);
            while (position >= 0)
            {
                var start = position + delimiter.Length;
                if (start + 2 > _body.Length || (_body[start] == '-' && _body[start + 1] == '-'))
                {
                    break;
                }

                var next = IndexOf(_body, delimiter, start);
                if (next < 0)
                {
                    break;
                }

                var headerEnd = IndexOf(_body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                var headers = Encoding.UTF8.GetString(_body, start, headerEnd - start);
                var contentStart = headerEnd + 4;
                var content = new byte[next - 2 - contentStart];
                Array.Copy(_body, contentStart, content, 0, content.Length);
                var disposition = headers.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries)
                    .FirstOrDefault(h => h.StartsWith("Content-Disposition", StringComparison.OrdinalIgnoreCase)) ?? string.Empty;
                var name = Parameter(disposition, "name");
                if (name != null)
                {
                    parts[name] = new Part(Parameter(disposition, "filename"), content);
                }

                position = next;
            }

            return parts;
        }

        private static string? Parameter(string header, string name)
        {
            foreach (var item in header.Split(';').Select(p => p.Trim()))
            {
                if (item.StartsWith(name + "=", StringComparison.OrdinalIgnoreCase))
                {
                    return item.Substring(name.Length + 1).Trim('"');
                }
            }

            return null;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (var i = from; i <= data.Length - pattern.Length; i++)
            {
                var match = true;
                for (var j = 0; j < pattern.Length && match; j++)
                {
                    match = data[i + j] == pattern[j];
                }

                if (match)
                {
                    return i;
                }
            }

            return -1;
        }

        internal sealed class Part
        {
            public Part(string? fileName, byte[] content)
            {
                FileName = fileName;
                Content = content;
            }

            public string? FileName { get; }

            public byte[] Content { get; }
        }
    }
}
