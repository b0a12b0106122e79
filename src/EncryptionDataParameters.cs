/*
* This file is auto-generated.
* Any changes to this file will be overwritten!
*/
public static class EncryptionDataParameters {
    /// <summary>
    /// Each constant is a distinct byte key naming one parameter. Keys must stay distinct so the
    /// parameters can be told apart.
    /// </summary>
    public const byte Mode = 0;
    public const byte Secret1 = 1;
    public const byte Secret2 = 2;
}
