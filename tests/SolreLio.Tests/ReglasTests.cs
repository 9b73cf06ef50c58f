/*
 * Checks the login view model's rules and the Clamp extension. The view model is resolved from the
 * Autofac container of a freshly opened app. The tests set field values and read validity, the
 * command's CanExecute and the events raised.
 */
using Autofac;
using SolreLio.Extenciones;
using SolreLio.ViewModels;
using Xunit;

namespace SolreLio.Tests
{
    [Collection("App")]
    public class ReglasTests
    {
        readonly Entorno entorno;

        public ReglasTests(Entorno entorno) => this.entorno = entorno;

        [Theory]
        [InlineData("", false)]
        [InlineData("administrador@", false)]
        [InlineData("administrador@solrelio.example", true)]
        public void ElCorreoSigueSuRegla(string correo, bool valido)
        {
            // A freshly opened app gives each case a new view model.
            var modelo = entorno.Abrir().Container.Resolve<LoginViewModel>();
            modelo.Email.Value = correo;
            Assert.Equal(valido, modelo.Email.IsValid);
            // The description is the same text whether the address is valid or not, so it names
            // the rule, not its result.
            Assert.Equal("Please enter a valid email.", modelo.Email.ValidationDescriptions);
        }

        [Fact]
        public void ElBotonSigueAmbasReglasYAvisaCadaCambio()
        {
            var modelo = entorno.Abrir().Container.Resolve<LoginViewModel>();
            // Counts command notifications and IsValid changes on the e-mail field.
            int avisos = 0, cambiosValidez = 0;
            modelo.LoginCmd.CanExecuteChanged += (s, e) => avisos++;
            modelo.Email.PropertyChanged += (s, e) => { if (e.PropertyName == "IsValid") cambiosValidez++; };

            Assert.False(modelo.LoginCmd.CanExecute(null));
            modelo.Email.Value = "administrador@solrelio.example";
            Assert.False(modelo.LoginCmd.CanExecute(null));
            modelo.Password.Value = "12345";
            Assert.False(modelo.Password.IsValid);
            Assert.False(modelo.LoginCmd.CanExecute(null));
            modelo.Password.Value = "123456";
            Assert.True(modelo.LoginCmd.CanExecute(null));
            modelo.Email.Value = "sin-arroba";
            Assert.False(modelo.LoginCmd.CanExecute(null));

            // There are four notifications, one per Value assignment, even when CanExecute did not
            // change. IsValid changes twice: "" to a valid address, then to "sin-arroba".
            Assert.Equal(4, avisos);
            Assert.Equal(2, cambiosValidez);
        }

        [Theory]
        [InlineData(5.0, 0.0, 3.0, 3.0)]
        [InlineData(2.0, 5.0, 1.0, 1.0)]
        public void ClampAcotaYGanaElMaximo(double valor, double min, double max, double esperado)
        {
            // When min exceeds max, max wins: 2 clamped to 5..1 gives 1.
            Assert.Equal(esperado, valor.Clamp(min, max));
        }
    }
}
