/*
 * Checks shared library pieces with one test each: batched change notices from the bulk observable
 * collection, the logger writing only into a log file that already exists, AES string encryption
 * round trips, and the TCP server helper reporting a port it cannot bind. Each test builds its own
 * objects and cleans up after itself. The log test shares the fixed log file under the logging
 * path, so it deletes that file both before and after it runs.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Collections.Specialized;
using System.Security.Cryptography;
using CalvoMex.Collections;
using CalvoMex.Data;
using CalvoMex.Debugging;
using CalvoMex.Net;
using CalvoMex.Utils;
using Xunit;

namespace Tests.CalvoMex
{
    public class BaseLibraryTests
    {
        [Fact]
        public void BulkAddRaisesOneNotificationWithEveryItem()
        {
            // The collection starts with one item, so the range added next begins at index 1.
            var collection = new BulkObservableCollection<int> { 1 };
            var changes = new List<NotifyCollectionChangedEventArgs>();
            // The handler is attached after the initializer, so the add of 1 is not recorded and
            // only the range operation is counted.
            collection.CollectionChanged += (s, e) => changes.Add(e);

            collection.AddRange(new[] { 2, 3 });

            Assert.Equal(new[] { 1, 2, 3 }, collection);
            var change = Assert.Single(changes);
            // Adding {2, 3} after {1} must give a single Add notice at index 1 that carries both
            // items, not one notice per item.
            Assert.Equal(1, change.NewStartingIndex);
            Assert.Equal(new[] { 2, 3 }, change.NewItems);
        }

        [Fact]
        public void BulkRemoveOfScatteredItemsFilteredFromItselfRaisesOneReset()
        {
            var collection = new BulkObservableCollection<int> { 1, 2, 3, 4 };
            var changes = new List<NotifyCollectionChangedEventArgs>();
            collection.CollectionChanged += (s, e) => changes.Add(e);

            // The predicate picks 2 and 4, which are not next to each other, so no single
            // contiguous Remove can describe them and a Reset is expected. The query is lazy and
            // reads the same collection, so RemoveRange has to take its items before it removes
            // anything.
            collection.RemoveRange(collection.Where(i => i % 2 == 0));

            Assert.Equal(new[] { 1, 3 }, collection);
            Assert.Equal(NotifyCollectionChangedAction.Reset, Assert.Single(changes).Action);
        }

        [Fact]
        public void LogGoesIntoTheLogFileOnlyOnceItExists()
        {
            var file = Path.Combine(Settings.CalvoMexLoggingPath, "Metrology.log");
            File.Delete(file);
            // With no file present, logging must not create one.
            Logger.Log("not kept");
            Assert.False(File.Exists(file));

            // Creating an empty file is what switches logging on.
            File.WriteAllText(file, "");
            try
            {
                Logger.Log("door 3 failed", LogType.Error);
                var text = File.ReadAllText(file);
                Assert.Contains(" - Error v", text);
                Assert.Contains("door 3 failed", text);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void EncryptedTextReadsBackOnlyWithTheSameSecret()
        {
            // The assertion below requires that encrypting the same text twice gives different
            // output.
            var encrypted = Crypto.EncryptStringAES("12345:7", "secret");

            Assert.NotEqual(encrypted, Crypto.EncryptStringAES("12345:7", "secret"));
            Assert.Equal("12345:7", Crypto.DecryptStringAES(encrypted, "secret"));
            // A wrong passphrase has to fail with a CryptographicException, or a subclass of it,
            // rather than return garbled text.
            Assert.ThrowsAny<CryptographicException>(() => Crypto.DecryptStringAES(encrypted, "other"));
        }

        [Fact]
        public void ServerOnAPortInUseReportsListeningFailed()
        {
            // Port 0 lets the OS choose a free port, and the running listener keeps that port busy
            // for the helper.
            var taken = TcpListener.Create(0);
            taken.Start();
            var failed = new TaskCompletionSource<System.Exception>();
            try
            {
                using (var server = new TcpHelper((endPoint, stream, cancel) => Task.CompletedTask, ((IPEndPoint)taken.LocalEndpoint).Port))
                {
                    // The handler is attached after the constructor returns, so the test depends
                    // on the failure being raised after that point. The wait below then allows up
                    // to 5 seconds.
                    server.ListeningFailed += e => failed.TrySetResult(e);
                    Assert.True(failed.Task.Wait(5000));
                    Assert.IsType<SocketException>(failed.Task.Result);
                }
            }
            finally
            {
                // Stopping in finally frees the port even when an assertion fails.
                taken.Stop();
            }
        }
    }
}
