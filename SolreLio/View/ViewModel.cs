/*
 * Supplies fixed chart data: Data starts with fifteen Grafica entries, each built from a name and
 * three numbers, and nothing here loads or changes them.
 */
using System.Collections.Generic;
using SolreLio.Modelos;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace SolreLio.View
{
    public class ViewModel
    {
        /// <summary>
        /// Names repeat, Carla eleven times and Luis twice with identical values, so a name does
        /// not identify a single entry.
        /// </summary>
        public List<Grafica> Data { get; set; } = new List<Grafica>
        {
            new Grafica("Ana", 130, 23, 21),
            new Grafica("Luis", 140, 54, 21),
            new Grafica("Luis", 140, 54, 21),
            new Grafica("Carla", 160, 56, 21),
            new Grafica("Carla", 130, 26, 21),
            new Grafica("Carla", 140, 56, 21),
            new Grafica("Carla", 160, 30, 21),
            new Grafica("Carla", 160, 56, 21),
            new Grafica("Carla", 150, 80, 21),
            new Grafica("Carla", 10, 20, 21),
            new Grafica("Carla", 400, 56, 21),
            new Grafica("Carla", 160, 20, 21),
            new Grafica("Carla", 150, 56, 21),
            new Grafica("Carla", 160, 10, 21),
            new Grafica("Raul", 120, 67, 21),
        };
    }
}
