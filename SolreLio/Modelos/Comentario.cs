/*
 * A comment with its text, author as a Persona, and creation and update times.
 */
using System;

namespace SolreLio.Modelos
{
    public class Comentario
    {

        public int id { get; set; }

        public string texto { get; set; }

        public string dateCreated { get; set; }

        /// <summary>
        /// A DateTime, unlike the string dateCreated, so this JSON value must parse as a date.
        /// </summary>
        public DateTime lastUpdated { get; set; }


        public Persona Administrador { get; set; }

    }
}
