/*
 * Formats the error for a client closing after another confirmed the login.
 */
namespace Ixralio.Launcher.Core;

public static class EarlyExit
{
    public static string Describe(int clientIndex, IEnumerable<int> confirmed) =>
        $"Клиент №{clientIndex} не должен был закрыться: login уже подтверждён клиентом №{string.Join(", №", confirmed)}.";
}
