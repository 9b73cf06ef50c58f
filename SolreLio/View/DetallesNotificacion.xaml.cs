/*
 * Shows a notification's title and message from stored Settings values and opens the menu page on
 * a click.
 */
using System;
using System.Collections.Generic;
using SolreLio.Helpers;
using Xamarin.Forms;

namespace SolreLio.View
{

	public partial class DetallesNotificacion : ContentPage
	{
		

		public DetallesNotificacion()
		{
			InitializeComponent();

		}

		public void ManageNotif(IDictionary<string, object> data)
		{
			if (data.ContainsKey("titulo1"))
			{
				// The queued action runs later on the UI thread, so the lines below may first show
				// the previously stored title.
				Device.BeginInvokeOnMainThread(() =>
				{
					Settings.TitleMensaje = $"{data["titulo1"]}";
					titulo.Text = $"{data["titulo1"]}";
				});
			}
			titulo.Text = Settings.TitleMensaje;
			mensaje.Text = Settings.MensajeTexto;
		}

		protected override void OnAppearing()
		{

			// Rereads Settings on each appearance, picking up values ManageNotif stored.
			titulo.Text = Settings.TitleMensaje;
			mensaje.Text = Settings.MensajeTexto;
			base.OnAppearing();
		}

		void Handle_Clicked(object sender, System.EventArgs e)
		{
			Navigation.PushAsync(new Menu());
		}
	}
}
