/// <summary>
/// Like Func, but the fourth argument is passed by ref, so the callee can replace the caller's
/// value.
/// </summary>
internal delegate TResult RefFunc<T1, T2, T3, T4, TResult>(T1 first, T2 second, T3 third, ref T4 fourth);
