using System.Net;

namespace Ixralio.Launcher.UI;

/// <summary>
/// Retries a transfer after a transient failure (a dropped connection, a body that ended early, a
/// timeout, a busy or failing server) with a growing pause. Anything else, and cancellation,
/// passes through at once.
/// </summary>
public static class TransferRetry
{
    public const int MaxRetries = 3;

    /// <summary>
    /// onRetry gets the 0-based retry number before each pause. backoff gives the pause before that
    /// retry; null means 2 s, 4 s, 8 s.
    /// </summary>
    public static async Task<T> RunAsync<T>(Func<Task<T>> operation, Action<int> onRetry, CancellationToken ct,
        Func<int, TimeSpan>? backoff = null)
    {
        for (int attempt = 0; ; attempt++)
        {
            try
            {
                return await operation();
            }
            catch (Exception ex) when (attempt < MaxRetries && !ct.IsCancellationRequested && IsTransient(ex))
            {
                onRetry(attempt);
                await Task.Delay(backoff?.Invoke(attempt) ?? TimeSpan.FromSeconds(2 << attempt), ct);
            }
        }
    }

    public static bool IsTransient(Exception ex) => ex switch
    {
        HttpRequestException { StatusCode: null } => true,
        HttpRequestException { StatusCode: HttpStatusCode code } => code == HttpStatusCode.TooManyRequests || (int)code >= 500,
        HttpIOException or TimeoutException => true,
        // HttpClient reports its own Timeout as a cancellation wrapping a TimeoutException.
        TaskCanceledException { InnerException: TimeoutException } => true,
        _ => false,
    };
}
