/*
 * A named chart entry with three numeric values; the constructor sets all four properties, which
 * stay writable afterwards.
 */
namespace SolreLio.Modelos
{
    public class Grafica
    {
        public string Name { get; set; }
        public double Height { get; set; }

        public double Valor2 { get; set; }

        public double Valor3 { get; set; }

        public Grafica(string name, double height, double valor2, double valor3)
        {
            this.Name = name;
            this.Height = height;
            this.Valor2 = valor2;
            this.Valor3 = valor3;
       }
    }
}
