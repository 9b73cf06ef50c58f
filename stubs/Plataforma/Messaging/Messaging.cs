// Stand-in for Plugin.Messaging (not served here): the phone call and the e-mail are written to standard output.
using System;

namespace Plugin.Messaging
{
    public static class CrossMessaging
    {
        public static Mensajeria Current { get; } = new Mensajeria();
    }

    public class Mensajeria
    {
        public Marcador PhoneDialer { get; } = new Marcador();
        public CorreoElectronico EmailMessenger { get; } = new CorreoElectronico();
    }

    public class Marcador
    {
        public bool CanMakePhoneCall => true;

        public void MakePhoneCall(string number) => Console.WriteLine("[llamada] " + number);
    }

    public class CorreoElectronico
    {
        public bool CanSendEmail => true;

        public void SendEmail(string to, string subject, string message) =>
            Console.WriteLine("[correo] " + to + " | " + subject + " | " + message);
    }
}
