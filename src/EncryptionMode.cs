/*
* This file is auto-generated.
* Any changes to this file will be overwritten!
*/
public enum EncryptionMode {
    PayloadEncryption = 0,
    /// <summary>
    /// Values are explicit, so reordering members leaves them unchanged; a new member needs its own
    /// unused value.
    /// </summary>
    DatagramEncryption = 10
}
