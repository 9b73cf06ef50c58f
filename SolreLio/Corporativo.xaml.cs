/*
 * Loads the companies from the service when the page is built and fills the picker with their
 * names. It also keeps a parallel list of id and name pairs, so a picked index maps back to an id.
 * Choosing a company saves it in Settings and resets branch and department to all, and the button
 * opens the menu only once a company is picked.
 */
using System;
using System.Collections.Generic;
using SolreLio.Modelos;
using SolreLio.Servicios;
using SolreLio.Helpers;
using Xamarin.Forms;

namespace SolreLio
{
    public partial class Corporativo : ContentPage
    {
        /// <summary>
        /// Kept in the same order as the picker items, so picker index i matches Corporativos[i].
        /// </summary>
        private List<Modelos.Corporativos> Corporativos;

        private CorporativosServicio _servicioCorpo = new CorporativosServicio();

    public Corporativo()
	{
        InitializeComponent();
            Corpo();
	}

        
        /// <summary>
        /// Called from the constructor without being awaited, so the picker fills only when the
        /// service call returns.
        /// </summary>
        public async void Corpo() {
            var getCorpo = await _servicioCorpo.Empresas();

            Corporativos = new List<Modelos.Corporativos>();
            foreach (Modelos.Corporativos c in getCorpo) {
                Corporativos.Add(new Modelos.Corporativos {
                Id = c.Id,
                    Nombre = c.Nombre
                });
                empresas.Items.Add(c.Nombre);
            }
        }

        void Handle_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            var index = empresas.SelectedIndex;
            var seleccion = empresas.SelectedItem;

            Settings.IdCorporativo = Corporativos[index].Id;
            Settings.Nombrecorporativo = seleccion.ToString();
            // Branch and department from the previous company are cleared here so they are not
            // carried over.
            Settings.Idsucursal = string.Empty;
            Settings.Nombresucursal = "Todas";
            Settings.IdDepartamento = string.Empty;
            Settings.NombreDepartamento = "Todos";
        }

        void Handle_Clicked(object sender, System.EventArgs e)
        {
            if (empresas.SelectedItem != null)
            {
                Navigation.PushAsync(new Menu());
            }
            else {
                DisplayAlert("","Seleccione corporativo", "cerrar");
            }
        }
    }
}
