/*
 * Runs HttpService, with a real RetryService, against an HttpListener on a free loopback port, so
 * requests travel over actual HTTP. Serve answers each request with whatever _status, _body and
 * _headers hold at that moment, so a test sets them before the call or changes them during it, as
 * the token test does. The substituted ICommandsBus records each SendCommand in _sent, and _calls
 * counts the requests the listener accepted. xUnit builds a new instance per test, so each test
 * gets its own listener and port.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using JaltaLio.Mobile.ApiTransport.Exceptions;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Logging;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Models.Logging;
using JaltaLio.Mobile.Application.Core.Models.Settings;
using JaltaLio.Mobile.Infrastructure.API.Client.Services;
using Microsoft.Extensions.Logging.Abstractions;
using NSubstitute;
using RestSharp;
using Xunit;

namespace JaltaLio.Mobile.Tests.ApiClient
{
    /// <summary>
    /// HttpService and RetryService against a loopback listener that answers with a fixed status, body and headers.
    /// </summary>
    public sealed class HttpServiceTests : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _baseUrl;
        private readonly ICommandsBus _commandsBus = Substitute.For<ICommandsBus>();
        private readonly IApplicationPreferences _preferences = Substitute.For<IApplicationPreferences>();
        /// <summary>
        /// Filled in send order by the hook set up in the constructor; a successful call is
        /// expected to leave it empty.
        /// </summary>
        private readonly List<(enCommand Command, object Param)> _sent = new List<(enCommand, object)>();
        private int _status = 200;
        private string _body = "[]";
        private Dictionary<string, string> _headers = new Dictionary<string, string>();
        /// <summary>
        /// Changed with Interlocked because Serve runs on a thread-pool task while the test thread
        /// reads the count.
        /// </summary>
        private int _calls;

        public HttpServiceTests()
        {
            var port = FreePort();
            // HttpListener rejects a prefix that does not end with a slash.
            _baseUrl = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(_baseUrl);
            _listener.Start();
            // Not awaited: Serve keeps taking requests until Dispose closes the listener.
            Task.Run(Serve);
            _commandsBus.When(b => b.SendCommand(Arg.Any<enCommand>(), Arg.Any<object>()))
                .Do(c => _sent.Add(((enCommand)c[0], c[1])));
        }

        public void Dispose() => _listener.Close();

        /// <summary>
        /// A baseUrl lets a test aim at a port with no listener. The RetryService shares the bus
        /// and preferences substitutes, so tests can see its commands and control token expiry.
        /// </summary>
        private HttpService CreateService(string baseUrl = null)
        {
            var retry = new RetryService(_commandsBus, Substitute.For<ILogService>(), _preferences);
            return new HttpService(new AppSettings { BaseUrl = baseUrl ?? _baseUrl }, retry, NullLogger.Instance);
        }

        [Fact]
        public async Task PagedAnswer_GivesItemsOffsetAndTotalFromHeaders()
        {
            _body = "[1,2,3]";
            // With offset 20 and total 57 in the headers and three items in the body, the model
            // should report Offset 20 and TotalCount 57, not a count of 3.
            _headers = new Dictionary<string, string> { ["X-Pagination-Offset"] = "20", ["X-Pagination-Total"] = "57" };

            var response = await CreateService().ExecutePaginationRequest<int>(new RestRequest("products/search"));

            Assert.True(response.IsSuccess);
            Assert.Equal(new[] { 1, 2, 3 }, response.Model);
            Assert.Equal(20, response.Model.Offset);
            Assert.Equal(57, response.Model.TotalCount);
            Assert.Empty(_sent);
        }

        /// <summary>
        /// A JSON message is expected to pass through as the exception text, a body that is not
        /// JSON to give the generic text, and 401 to give UnauthorizedAccessException. Every case
        /// expects three requests and exactly one ShowHttpOperationException command.
        /// </summary>
        [Theory]
        [InlineData(500, "{\"message\":\"Location is closed\"}", typeof(Exception), "Location is closed")]
        [InlineData(400, "not json", typeof(Exception), "Service error. Please try again later or contact support@helpdesk.example")]
        [InlineData(401, "{\"message\":\"Token expired\"}", typeof(UnauthorizedAccessException), "Token expired")]
        public async Task FailedAnswer_IsRetriedThenReportedWithTheMappedException(int status, string body, Type expected, string message)
        {
            _status = status;
            _body = body;

            var response = await CreateService().ExecuteRequest<List<int>>(new RestRequest("inventory"));

            Assert.False(response.IsSuccess);
            Assert.Equal(3, _calls);
            var (command, param) = Assert.Single(_sent);
            Assert.Equal(enCommand.ShowHttpOperationException, command);
            var inner = Assert.IsType<HttpServiceException>(param).Exception;
            Assert.IsType(expected, inner);
            Assert.Equal(message, inner.Message);
        }

        [Fact]
        public async Task PagedAnswerWithoutHeaders_IsAFailure()
        {
            // Items but no pagination headers: the failure is expected to carry
            // ArgumentOutOfRangeException.
            _body = "[1]";

            var response = await CreateService().ExecutePaginationRequest<int>(new RestRequest("products/search"));

            Assert.False(response.IsSuccess);
            var inner = Assert.IsType<HttpServiceException>(Assert.Single(_sent).Param).Exception;
            Assert.IsType<ArgumentOutOfRangeException>(inner);
        }

        [Fact]
        public async Task NoServer_IsReportedAsNoInternet()
        {
            // FreePort releases its port at once, so nothing listens there and the connection is
            // refused.
            var response = await CreateService($"http://127.0.0.1:{FreePort()}/").ExecuteRequest<List<int>>(new RestRequest("inventory"));

            Assert.False(response.IsSuccess);
            var inner = Assert.IsType<HttpServiceException>(Assert.Single(_sent).Param).Exception;
            Assert.IsType<NoInternetException>(inner);
        }

        [Fact]
        public async Task ExpiredToken_IsRefreshedThroughTheCommandsBusBeforeTheCall()
        {
            _preferences.AccessToken.Returns("old");
            _preferences.IsAccessTokenExpired().Returns(true);
            // Both this hook and the constructor's hook run for RefreshTokenRequested, so the
            // command is still recorded. The callback then clears the expiry, switches the server
            // to 200 with [7] and raises RefreshTokenSucceeded on the bus.
            _commandsBus.When(b => b.SendCommand(enCommand.RefreshTokenRequested, Arg.Any<object>())).Do(_ =>
            {
                _preferences.IsAccessTokenExpired().Returns(false);
                _status = 200;
                _body = "[7]";
                _commandsBus.CommandsExecutedEvent += Raise.Event<CommandsExecuteDelegate>(enCommand.RefreshTokenSucceeded, null);
            });
            // The server starts at 401, so any request sent before the refresh callback runs gets
            // 401.
            _status = 401;

            var response = await CreateService().ExecuteRequest<List<int>>(new RestRequest("inventory"));

            Assert.True(response.IsSuccess);
            Assert.Equal(new List<int> { 7 }, response.Model);
            Assert.Equal(new[] { enCommand.RefreshTokenRequested }, _sent.ConvertAll(s => s.Command));
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                // Closing the listener makes GetContextAsync throw, which ends the loop.
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }
                // Counted on arrival, so _calls includes every attempt, whether it failed or not.
                Interlocked.Increment(ref _calls);
                context.Response.StatusCode = _status;
                foreach (var header in _headers) context.Response.Headers[header.Key] = header.Value;
                var bytes = Encoding.UTF8.GetBytes(_body);
                context.Response.ContentType = "application/json";
                await context.Response.OutputStream.WriteAsync(bytes);
                context.Response.Close();
            }
        }

        /// <summary>
        /// Binding port 0 lets the OS choose a free port, which is read and then released for the
        /// caller to use.
        /// </summary>
        private static int FreePort()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }
    }
}
