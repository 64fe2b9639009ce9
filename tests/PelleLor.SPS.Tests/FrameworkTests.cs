/*
 * Unit tests for framework helpers that run without an app session. They cover paging,
 * query-string building, the autocomplete hide rule, attribute-based validation on
 * ValidatableBase, and HttpClientExecutor against a local HttpListener. Each test builds its own
 * inputs. Only the executor test changes process state, the SPS_API_URL variable, which it clears
 * in finally.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using PelleLor.SPS.MBL.XamarinFramework.Entities.Extra;
using PelleLor.SPS.MBL.XamarinFramework.Helpers;
using PelleLor.SPS.MBL.XamarinFramework.RestServices;
using PelleLor.SPS.MBL.XamarinFramework.Validations;
using Xamarin.Forms;
using Xunit;

namespace PelleLor.SPS.Tests
{
    public class FrameworkTests
    {
        [Fact]
        public void PagingCountsPagesFromOne()
        {
            // Page 3 of 25 items at 10 per page holds items 21 to 25. The page count is 25 / 10
            // rounded up, which is 3, and RowCount is the full 25.
            var page = PagingHelper<int>.GetPagedResult(Enumerable.Range(1, 25).AsQueryable(), 3, 10);

            Assert.Equal(new[] { 21, 22, 23, 24, 25 }, page.Results);
            Assert.Equal(3, page.PageCount);
            Assert.Equal(25, page.RowCount);
        }

        [Fact]
        public void QueryStringKeepsRepeatedKeysAndEscapesValues()
        {
            var items = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("listPlanId", "a"),
                new KeyValuePair<string, string>("listPlanId", "b c&d"),
            };

            // Passing true adds the leading '?'. Both values under the repeated key are kept in
            // order, with the space escaped as %20 and '&' as %26. An empty list yields an empty
            // string, and ToPlainUrl drops both the query and the fragment.
            Assert.Equal("?listPlanId=a&listPlanId=b%20c%26d", items.ToQueryString(true));
            Assert.Equal(string.Empty, new List<KeyValuePair<string, string>>().ToQueryString());
            Assert.Equal("https://h.example/doc.pdf", "https://h.example/doc.pdf?sig=1#p2".ToPlainUrl());
        }

        [Fact]
        public void AutoCompleteHidesTheListWhenTheTextIsCleared()
        {
            bool picked = false, visible = true;
            double height = 40;
            var selected = "l1";
            var shown = new List<DropDownListItem> { new DropDownListItem { Value = "l1", Text = "Pier P1" } };
            // The text changes from "Pier P1" to null and the filter accepts everything. Even so,
            // the selection is cleared, the list is hidden, its height becomes 0 and the ref list
            // ends empty.
            ProjectHelper.AutoCompleteHideShow(new TextChangedEventArgs("Pier P1", null), ref picked, ref selected, shown, ref shown, x => true, ref visible, ref height, 40);

            Assert.Equal((null, false, 0d, 0), (selected, visible, height, shown.Count));
        }

        /// <summary>
        /// Name is required and its Display name appears in the message. Email must match the
        /// pattern, otherwise the custom message is used.
        /// </summary>
        private class Form : ValidatableBase
        {
            private string _name;
            [Required, Display(Name = "User Name")]
            public string Name { get => _name; set => SetProperty(ref _name, value); }

            private string _email;
            [RegularExpression(@"^\S+@\S+$", ErrorMessage = "Invalid email")]
            public string Email { get => _email; set => SetProperty(ref _email, value); }
        }

        [Fact]
        public void ValidationFillsAndClearsErrorsByProperty()
        {
            // Setting Email alone records its error at once. Name's error appears only after
            // ValidateProperties. Errors raises PropertyChanged with the indexer name
            // "Item[Name]", which is what bindings to Errors[Name] listen for.
            var form = new Form { Email = "nope" };
            var changed = new List<string>();
            form.Errors.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            Assert.Equal("Invalid email", form.Errors["Email"]);
            Assert.False(form.ValidateProperties());
            Assert.Equal("The User Name field is required.", form.Errors["Name"]);
            Assert.Contains("Item[Name]", changed);

            form.Name = "x";
            form.Email = "a@b";
            // A cleared error reads as an empty string, not null.
            Assert.Equal(string.Empty, form.Errors["Name"]);
            Assert.True(form.ValidateProperties());
            Assert.Empty(form.GetAllErrors());
        }

        [Fact]
        public async Task ExecutorSendsTokenAndJsonAndReturnsErrorStatuses()
        {
            // Binding to port 0 makes the OS pick a free port. The TcpListener releases it before
            // HttpListener claims it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var http = new HttpListener();
            http.Prefixes.Add($"http://127.0.0.1:{port}/");
            http.Start();
            string seenAuth = null, seenBody = null;
            var serve = Task.Run(async () =>
            {
                // Serves exactly two requests. Paths ending in "ok" get 200 with JSON and any
                // other path gets 401 with "denied". The header and body of the latest request are
                // kept for the assertions.
                for (var i = 0; i < 2; i++)
                {
                    var ctx = await http.GetContextAsync();
                    seenAuth = ctx.Request.Headers["Authorization"];
                    seenBody = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                    ctx.Response.StatusCode = ctx.Request.Url.AbsolutePath.EndsWith("ok") ? 200 : 401;
                    using (var w = new StreamWriter(ctx.Response.OutputStream)) w.Write(ctx.Response.StatusCode == 200 ? "{\"Value\":7}" : "denied");
                }
            });
            // The request URLs name another host, yet they reach this listener, so the executor
            // takes its address from SPS_API_URL.
            Environment.SetEnvironmentVariable("SPS_API_URL", $"http://127.0.0.1:{port}");
            try
            {
                using (var executor = new HttpClientExecutor("tok"))
                {
                    // The POST sends the anonymous object as compact JSON and the constructor's
                    // token as a Bearer header.
                    var ok = await executor.ExecuteRequest<Dictionary<string, int>>(HttpMethods.Post, "https://sps-api.example/api/ok", new { A = 1 });
                    Assert.Equal(HttpStatusCode.OK, ok.StatusCode);
                    Assert.Equal(7, ok.Data["Value"]);
                    Assert.Equal("Bearer tok", seenAuth);
                    Assert.Equal("{\"A\":1}", seenBody);

                    // On 401 the Data is null and the response body is carried in Description.
                    var denied = await executor.ExecuteRequest<Dictionary<string, int>>(HttpMethods.Get, "https://sps-api.example/api/no");
                    Assert.Equal(HttpStatusCode.Unauthorized, denied.StatusCode);
                    Assert.Null(denied.Data);
                    Assert.Contains("denied", denied.Description);
                }
                // Awaiting serve checks that the listener loop finished both requests and rethrows
                // any error it hit.
                await serve;
            }
            finally
            {
                Environment.SetEnvironmentVariable("SPS_API_URL", null);
                http.Stop();
            }
        }
    }
}
