/*
 * Compatible-id strings matched with Contains; the keyboard and mouse ids both contain the HID id.
 */
namespace Selbera.IO.USB
{
    public class USBCompatibleIds
    {
        public const string HIDDevice = "USB\\Class_03";
        public const string HIDKeyboard = "USB\\Class_03&SubClass_01&Prot_01";
        public const string HIDMouse = "USB\\Class_03&SubClass_01&Prot_02";
    }
}
