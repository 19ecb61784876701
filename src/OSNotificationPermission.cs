// For using the library outside of the OneSignal namespace.
public enum OSNotificationPermission
{ NotDetermined, Denied, Authorized };
