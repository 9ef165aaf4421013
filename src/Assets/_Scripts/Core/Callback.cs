/// <summary>
/// 通用回调委托，0 到 4 个参数。
/// </summary>
public delegate void Callback();
/// <summary>
/// Overloads share the name and differ by type-parameter count, e.g. Callback&lt;ItemInfo, int&gt;
/// takes two arguments.
/// </summary>
public delegate void Callback<T>(T arg);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);
public delegate void Callback<T, U, V, X>(T arg1, U arg2, V arg3, X arg4);
