/*
 * Lets the user pick a date range and a company, branch and department filter, and keeps each
 * choice in Helpers.Settings so it outlasts the page. The constructor restores the saved dates,
 * OnAppearing fills the three pickers from the company and branch services, and each picker's
 * SelectedIndexChanged handler stores the choice and refills the pickers below it. Lists held in
 * fields mirror each picker's Items index for index, so a selected position maps straight to an
 * id. An empty-string Id stands for all branches or all departments.
 */
using System;
using System.Collections.Generic;
using SolreLio.Modelos;
using SolreLio.Servicios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace SolreLio.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Fechas : ContentPage
    {
        /// <summary>
        /// Index-parallel to the empresas picker items; the company handler uses it to turn a
        /// selected position into an Id.
        /// </summary>
        List<Corporativos> Corporativo;
        /// <summary>
        /// Index-parallel to the lista picker, including the "Todas" row at position 0, whose Id is
        /// empty.
        /// </summary>
        List<Sucursal> sucursales;
        /// <summary>
        /// Index-parallel to the listaDeparta picker and rebuilt every time that picker is
        /// refilled.
        /// </summary>
        List<DepartaModel> departamentos; 
        public DateTime setFecha { get; set; }


        CorporativosServicio _servicioCorpo = new CorporativosServicio();
        SucursalServicio _servicio = new SucursalServicio();
        public Fechas()
        {
            BindingContext = this;
            InitializeComponent();
            // The saved dates must be in dd-MM-yyyy form, the same form Button_Clicked writes; any
            // other text makes ParseExact throw here.
            DateTime fechaInicio = DateTime.ParseExact(Helpers.Settings.FechaInicio, "dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture);
            DateTime fechaFinal = DateTime.ParseExact(Helpers.Settings.FechaFin, "dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture);
            startDatePicker.Date = fechaInicio;
            endDatePicker.Date = fechaFinal;
            // Caps the end date at the current moment so the range cannot end in the future.
            endDatePicker.MaximumDate = DateTime.Now;
            // Stays hidden until OnAppearing gets a non-null company list.
            corporativo.IsVisible = false;
        }
        void OnDateSelected(object sender, DateChangedEventArgs e)
        {
        }
        void OnSwitchToggled(object sender, ToggledEventArgs e)
        {

        }
        void Recalculate()
        {
            
        }

        protected async override void OnAppearing()
        {
            // Clears before refilling because OnAppearing runs each time the page is shown and
            // would otherwise append duplicates.
            empresas.Items.Clear();
            this.lista.Items.Clear();
            listaDeparta.Items.Clear();
            // The titles show the names saved by earlier choices, so the pickers read as chosen
            // even with no SelectedIndex.
            empresas.Title = Helpers.Settings.Nombrecorporativo;
            this.lista.Title = Helpers.Settings.Nombresucursal;
            listaDeparta.Title = Helpers.Settings.NombreDepartamento;
           
            List<Corporativos> Empresas = await _servicioCorpo.Empresas();
            if (Empresas != null)
            {
                corporativo.IsVisible = true;
                Corporativo = new List<Corporativos>();
                foreach (Corporativos item in Empresas)
                {
                    Corporativo.Add(new Corporativos { Id = item.Id, Nombre = item.Nombre });
                    empresas.Items.Add(item.Nombre);
                }

            }

            // This local list shadows the lista picker, which is why the picker is reached through
            // this.lista below.
            List<Sucursal> lista = await _servicio.Sucursales();
            lista.Insert(0, new Sucursal { Id = "", Nombre = "Todas", Departamentos = new List<DepartaModel>() });
            lista[0].Departamentos.Add(new DepartaModel { id = "", nombre = "Todos" });

            sucursales = new List<Sucursal>();
            departamentos = new List<DepartaModel>();
            foreach (Sucursal item in lista)
            {


                sucursales.Add(new Sucursal { Id = item.Id, Nombre = item.Nombre, Departamentos = item.Departamentos });
               this.lista.Items.Add(item.Nombre);
                if (Helpers.Settings.Idsucursal != "")
                {
                    item.Departamentos.Add(new DepartaModel { id = "", nombre = "todos" });
                    foreach (var depa in item.Departamentos)
                    {
                        if (Helpers.Settings.Idsucursal == item.Id)
                        {
                            departamentos.Add(new DepartaModel
                            {
                                id = depa.id,
                                nombre = depa.nombre
                            });
                            listaDeparta.Items.Add(depa.nombre);
                        }

                    }
                }
                else
                {
                    foreach (var depa in item.Departamentos)
                    {
                        departamentos.Add(new DepartaModel
                        {
                            id = depa.id,
                            nombre = depa.nombre
                        });
                        listaDeparta.Items.Add(depa.nombre);
                    }

                }

            }



        }

        async void Handle_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            // The picker reports -1 when its items are cleared; nothing was chosen then.
            if (empresas.SelectedIndex < 0)
                return;
            lista.Title = string.Empty;
            Helpers.Settings.Idsucursal = string.Empty;
            listaDeparta.Title = string.Empty;
            Helpers.Settings.IdDepartamento = string.Empty;
            int posicion = empresas.SelectedIndex;
            var nuevo = empresas.SelectedItem;
            // Corporativo was filled in the same order as empresas.Items, so the position picks
            // the matching Id.
            int idCorporativo = Corporativo[posicion].Id;
            Helpers.Settings.Nombrecorporativo = (string)nuevo;
            Helpers.Settings.IdCorporativo = idCorporativo;


            List<Sucursal> listaSucursales = await _servicio.Sucursales();



            listaSucursales.Insert(0, new Sucursal { Id = "", Nombre = "Todas", Departamentos = new List<DepartaModel>() });
            listaSucursales[0].Departamentos.Add(new DepartaModel { id = "", nombre = "Todos" });

            sucursales = new List<Sucursal>();
            departamentos = new List<DepartaModel>();
            // If clearing resets the index to -1, lista_SelectedIndexChanged returns before
            // touching the saved ids.
            this.lista.Items.Clear();
            this.listaDeparta.Items.Clear();
            foreach (Sucursal item in listaSucursales)
            {


                sucursales.Add(new Sucursal { Id = item.Id, Nombre = item.Nombre,Departamentos = item.Departamentos });
                this.lista.Items.Add(item.Nombre);
                lista.Title = "Todas";
                Helpers.Settings.Nombresucursal = lista.Title;

                foreach (var depa in item.Departamentos)
                {
                    // The fetched objects are added directly here rather than copied as in the
                    // other fillers.
                    departamentos.Add(depa);
                    listaDeparta.Items.Add(depa.nombre);
                    listaDeparta.Title = "Todos";
                    Helpers.Settings.NombreDepartamento = listaDeparta.Title;
                }

            }


        }

        async void lista_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs before the guard, so the title also blanks when the index drops to -1.
            listaDeparta.Title = string.Empty;
            int position = lista.SelectedIndex;
            if (position < 0)
                return;
            Helpers.Settings.IdDepartamento = string.Empty;
            Helpers.Settings.NombreDepartamento = "Todos";
            Helpers.Settings.Nombresucursal = (string)lista.SelectedItem;
            // Position 0 of sucursales is the "Todas" row, so choosing it gives an empty id and
            // takes the else-if branch below.
            string idsucursal = sucursales[position].Id;
            List<Sucursal> listaSucursales = await _servicio.Sucursales();
            departamentos = new List<DepartaModel>();

            if (position >= 0)
            {
                Console.WriteLine(sucursales[position].Id);

                Helpers.Settings.Idsucursal = sucursales[position].Id;
            }

            this.listaDeparta.Items.Clear();
            foreach (Sucursal item in listaSucursales)
            {
                if (idsucursal == item.Id)
                {
                    item.Departamentos.Add(new DepartaModel { id = "", nombre = "Todos" });
                    foreach (var depa in item.Departamentos)
                    {

                        departamentos.Add(new DepartaModel
                        {
                            id = depa.id,
                            nombre = depa.nombre
                        });
                        listaDeparta.Items.Add(depa.nombre);

                    }
                }
                else if (idsucursal == "")
                {
                    foreach (var depa in item.Departamentos)
                    {
                        departamentos.Add(new DepartaModel
                        {
                            id = depa.id,
                            nombre = depa.nombre
                        });

                        listaDeparta.Items.Add(depa.nombre);
                    }
                }

            }


        }

        /// <summary>
        /// Because departamentos is index-parallel to listaDeparta.Items, position 2 stores the id
        /// of the third listed department; an entry with an empty id means all departments.
        /// </summary>
        private void Handle_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listaDeparta.SelectedIndex != -1)
            {
                int positionDeparta = listaDeparta.SelectedIndex;
                Helpers.Settings.NombreDepartamento = (string)listaDeparta.SelectedItem;               
                    if(positionDeparta>=0){
                        Helpers.Settings.IdDepartamento = departamentos[positionDeparta].id;
                    }
            }
        }

        void Button_Clicked(object sender, EventArgs e)
        {
            
            // Uses the same invariant dd-MM-yyyy format that the constructor parses, so the round
            // trip works under any device culture.
            Helpers.Settings.FechaInicio = startDatePicker.Date.ToString("dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture);
            Helpers.Settings.FechaFin = endDatePicker.Date.ToString("dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture);
            // Returns to the previous page without awaiting the pop.
            Navigation.PopAsync();
        }
    }
}
