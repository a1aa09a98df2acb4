using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using AzureStorageClient.Shared;
using AzureStorageClient.Storage;
using UnityEngine;
using Xunit;

namespace AzureStorageClient.Tests
{
    /// <summary>
    /// The storage client as the game builds it (UnityWebRequestWrapper over a running frame loop), pointed at
    /// Azurite (started by .ci/run) and signed with an account SAS made from the emulator's well-known key.
    /// </summary>
    public class AzuriteFixture : IDisposable
    {
        const string Account = "devstoreaccount1";
        const string EmulatorKey = "Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==";

        public IStorageServiceClient Client { get; private set; }
        private volatile bool m_running = true;

        public AzuriteFixture()
        {
            if (string.IsNullOrEmpty(Globals.StorageEndpoints))
            {
                Globals.StorageEndpoints = "BlobEndpoint=http://127.0.0.1:10000/devstoreaccount1;TableEndpoint=http://127.0.0.1:10002/devstoreaccount1";
            }

            var started = new ManualResetEventSlim();
            var loop = new Thread(() =>
            {
                //--registers itself as the ITaskManager, as in the game
                new GameObject("TaskManager").AddComponent<UnityTaskManager>();
                started.Set();
                while (m_running)
                {
                    EngineLoop.Tick();
                    Thread.Sleep(10);
                }
            });
            loop.IsBackground = true;
            loop.Start();
            started.Wait();

            Client = new StorageServiceClient<UnityWebRequestWrapper>().SetAccountName(Account).SetSASToken(AccountSas());
        }

        static string AccountSas()
        {
            string expiry = DateTime.UtcNow.AddHours(2).ToString("yyyy-MM-ddTHH:mm:ssZ");
            string toSign = string.Join("\n", Account, "rwdlacu", "bt", "sco", "", expiry, "", "http", "2019-12-12", "");
            string signature = Convert.ToBase64String(new HMACSHA256(Convert.FromBase64String(EmulatorKey)).ComputeHash(Encoding.UTF8.GetBytes(toSign)));
            return "?sv=2019-12-12&ss=bt&srt=sco&sp=rwdlacu&se=" + Uri.EscapeDataString(expiry) + "&spr=http&sig=" + Uri.EscapeDataString(signature);
        }

        /// <summary>
        /// Runs a callback call and waits for its answer.
        /// </summary>
        public static T Wait<T>(Action<Action<T>> call) where T : class
        {
            T result = null;
            var done = new ManualResetEventSlim();
            call(r => { result = r; done.Set(); });
            Assert.True(done.Wait(60000), "no answer from storage");
            return result;
        }

        public void Dispose()
        {
            m_running = false;
        }
    }
}
