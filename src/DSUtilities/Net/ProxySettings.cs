// The proxy dialog (DSUtilities.Net) edits the proxy setting an upload profile keeps: one thing,
// named ProxySettings by the dialog's callers.
global using ProxySettings = Uploads.ProxySetting;
