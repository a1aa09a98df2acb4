using System;
using System.Threading;

namespace AzureStorageClient.VersionManagement
{
    public static class Utils
    {
        //--wait 1 second at a time so as not to cause cpu spinning
        public static bool RetryUntilSuccessOrTimeout(Func<bool> task, int timeoutMs)
        {
            bool taskResult = false;
            for (int currentWait = 0; taskResult == false && currentWait < timeoutMs; currentWait += 1000, taskResult = task())
            {
                Thread.Sleep(1000); // wait for a second
            }

            return taskResult;
        }
    }
}
