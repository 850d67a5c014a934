namespace Alvilia.Aplikace
{
    /// <summary>
    /// Funkce automatu: z parametrů typu <typeparamref name="TInput"/> spočte výsledek <typeparamref name="TResult"/>.
    /// </summary>
    public delegate TResult Function<out TResult, in TInput>(TInput input);
}
