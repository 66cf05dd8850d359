/*
 * Runs the StackMob client against a StackMob server that each test starts on a free loopback
 * port, covering a user login, a raw datastore read and the reflection that sorts model fields by
 * kind. The callbacks only record what the client hands them. Their fields are asserted straight
 * after each call, so each call must finish its request before it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using LorlaZa;
using LorlaZa.Data.Stackmob.Callback;
using LorlaZa.Data.Stackmob.Exception;
using LorlaZa.Data.Stackmob.Model;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Inside the namespace, so that StackMob names the client class, not the stand-in server's namespace.
    using LorlaZa.Data.Stackmob.API;

    public class StackMobTests
    {
        /// <summary>
        /// Keeps the reply body on success or the exception on failure; the login tests expect
        /// exactly one of the two to be set.
        /// </summary>
        class LoginCallback : StackMobCallback
        {
            public string Body;
            public StackMobException Error;
            public override void Success(string responseBody) { Body = responseBody; }
            public override void Failure(StackMobException e) { Error = e; }
        }

        /// <summary>
        /// Keeps the status, URL and body of a finished request; the Unsent and password-reset
        /// callbacks are left empty.
        /// </summary>
        class RawCallback : StackMobRawCallback
        {
            public int Status;
            public string Url, Body;
            public override void Unsent(StackMobException e) { }
            public override void TemporaryPasswordResetRequired(StackMobException e) { }
            public override void Done(HttpRequestVerb verb, string url, Dictionary<string, string> requestHeaders,
                                      string requestBody, int status, Dictionary<string, string> responseHeaders,
                                      string body)
            {
                Status = status;
                Url = url;
                Body = body;
            }
        }

        /// <summary>
        /// Has one field for each metadata kind under test, including private ones, so the lookup
        /// must see non-public fields too.
        /// </summary>
        class Prize : StackMobModel
        {
            public string name;
            public int[] counts;
            public List<string> tags;
            public Prize best;
            private Prize[] others;
            private DateTime when;
            public Names aliases;
        }

        /// <summary>
        /// Names exists only to check that a class deriving from List&lt;string&gt; still counts as
        /// a primitive array.
        /// </summary>
        class Names : List<string> { }

        static void WithServer(Action test)
        {
            StandInEngine.Reset();
            // Port 0 lets the OS pick a free port; the listener is stopped at once so the server
            // can bind that port.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            global::StackMob.StackMobServer.Start(port);
            // The old BaseUrl is saved and restored in finally, so other tests get the default URL
            // back even when an assert throws.
            var baseUrl = StackMob.BaseUrl;
            StackMob.BaseUrl = "http://127.0.0.1:" + port + "/";
            try { test(); }
            finally
            {
                StackMob.BaseUrl = baseUrl;
                global::StackMob.StackMobServer.Stop();
            }
        }

        [Fact]
        public void UserLoginHandsBackTheUserOnlyWithTheRightPassword()
        {
            WithServer(() =>
            {
                new StackMob(1, "test-key");
                var good = new LoginCallback();
                new StackMobUser("MigrationUser", "a1b2c3d4e5").Login(good);
                var bad = new LoginCallback();
                new StackMobUser("MigrationUser", "wrong").Login(bad);

                // The body is the user alone: the access-token reply carried all four tokens.
                Assert.Null(good.Error);
                // The success body carries the user alone, so its username is read from the
                // document root.
                Assert.Equal("MigrationUser", JsonDocument.Parse(good.Body).RootElement.GetProperty("username").GetString());
                Assert.Null(bad.Body);
                // The refused login fails, and the exception message begins with the 401 status.
                Assert.StartsWith("401", bad.Error.Message);
            });
        }

        [Fact]
        public void DatastoreGetReadsASchemaAndReportsAnUnknownOne()
        {
            WithServer(() =>
            {
                var datastore = new StackMob(1, "test-key").Datastore;
                var spins = new RawCallback();
                datastore.Get("spin", spins);
                var unknown = new RawCallback();
                datastore.Get("nothing", unknown);

                Assert.Equal(200, spins.Status);
                Assert.EndsWith("/spin", spins.Url);
                // The spin schema returns its three seeded rows in this order.
                Assert.Equal(new[] { "sm_spin_0001", "sm_spin_0002", "sm_spin_0003" },
                             JsonDocument.Parse(spins.Body).RootElement.EnumerateArray()
                                         .Select(s => s.GetProperty("spin_id").GetString()));
                // An unknown schema comes back as a 404 status passed to Done, not as an
                // exception.
                Assert.Equal(404, unknown.Status);
            });
        }

        [Fact]
        public void ModelMetadataKnowsEachFieldsKind()
        {
            Func<string, SerializationMetadata> kind =
                    f => StackMobSerializationMetadata.GetSerializationMetadata(typeof(Prize), f);

            Assert.Equal(SerializationMetadata.Primitive, kind("name"));
            Assert.Equal(SerializationMetadata.PrimitiveArray, kind("counts"));
            Assert.Equal(SerializationMetadata.PrimitiveArray, kind("tags"));
            Assert.Equal(SerializationMetadata.PrimitiveArray, kind("aliases"));  // a class deriving from List<string>
            Assert.Equal(SerializationMetadata.Model, kind("best"));
            Assert.Equal(SerializationMetadata.ModelArray, kind("others"));
            // A DateTime is neither a primitive nor a model here, so it falls to Object.
            Assert.Equal(SerializationMetadata.Object, kind("when"));
            // A name that matches no field is classed Ignore.
            Assert.Equal(SerializationMetadata.Ignore, kind("missing"));
            // A private field's JSON name maps back to the same field name.
            Assert.Equal("others", StackMobSerializationMetadata.GetFieldInfoNameFromJsonName(typeof(Prize), "others"));
        }
    }
}
