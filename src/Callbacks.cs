/// <summary>
/// Void delegate signatures taking zero to three arguments, in a BeatCallback family and a Callback
/// family.
/// </summary>
public delegate void BeatCallback();
public delegate void BeatCallback<T>(T arg1);
public delegate void BeatCallback<T, U>(T arg1, U arg2);

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);
