/*
 * Resolves a coordinate pair, held as strings, into an Endereco through the Google Maps Geocoding
 * API. recuperarEnderecoGoogleMaps deserializes the reply into the private GoogleMapsRetorno
 * shape, picks one result and copies its components by type into Endereco fields. Latitude and
 * Longitude must be set before the call, and the Endereco property reflects only the latest call.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Linq;

namespace IxvoZa.Core.Models
{
    public class Localizacao
    {
        /// <summary>
        /// Both coordinates are concatenated into the request unchanged, so their text, including
        /// the decimal separator, is exactly what the service receives.
        /// </summary>
        public string Longitude { get; set; }
        public string Latitude { get; set; }

        public Endereco Endereco { get; set; }
        /// <summary>
        /// Mirrors only the parts of the geocoding reply that are read: the results list, each
        /// result's types, and its address components with long and short names.
        /// </summary>
        private class GoogleMapsRetorno
        {
            [JsonProperty("results")]
            public List<GoogleMapsRetornoEndereco> enderecos { get; set; }

            public class GoogleMapsRetornoEndereco
            {
                [JsonProperty("address_components")]
                public List<GoogleMapsRetornoEnderecoComponente> componentes { get; set; }

                [JsonProperty("types")]
                public string[] tipos { get; set; }

                public class GoogleMapsRetornoEnderecoComponente
                {
                    [JsonProperty("long_name")]
                    public string nomeCompleto { get; set; }

                    [JsonProperty("short_name")]
                    public string nomeAbreviado { get; set; }

                    [JsonProperty("types")]
                    public string[] tipos { get; set; }
                }
            }
        }
        /// <summary>
        /// Reverse-geocodes Latitude and Longitude and stores the result in Endereco. A non-success
        /// status, or a reply with no result, gives null.
        /// </summary>
        public async Task<Endereco> recuperarEnderecoGoogleMaps(string chave)
        {
            // A new client is created on every call, and released with its response at the end.
            using HttpClient client = new HttpClient();
            using HttpResponseMessage response = await client.GetAsync("https://maps.googleapis.com/maps/api/geocode/json?latlng=" + Latitude + "," + Longitude + "&key=" + chave);
            if (response.IsSuccessStatusCode)
            {
                string jsonRetorno = await response.Content.ReadAsStringAsync();
                GoogleMapsRetorno googleMapsRetorno = JsonConvert.DeserializeObject<GoogleMapsRetorno>(jsonRetorno);
                // A result typed street_address is preferred, and when none exists the first
                // result of any type is used instead.
                GoogleMapsRetorno.GoogleMapsRetornoEndereco endereco = googleMapsRetorno.enderecos.FirstOrDefault(obj => obj.tipos.Contains("street_address"));
                if(endereco == null)
                {
                    // With no result at all, for example when nothing lies at the point, there is
                    // no address.
                    endereco = googleMapsRetorno.enderecos.FirstOrDefault();
                    if (endereco == null)
                    {
                        this.Endereco = null;
                        return null;
                    }
                }
                // Each field takes the first component whose types include the given type, and ?.
                // leaves the field null when there is none. State and country give both a long and
                // a short name from the same component. For a street_address result the street
                // comes from the route component, otherwise from an establishment component.
                Endereco enderecoRetorno = new Endereco
                {
                    bairro = endereco.componentes.FirstOrDefault(obj => obj.tipos.Contains("sublocality_level_1"))?.nomeCompleto,
                    cep = endereco.componentes.FirstOrDefault(obj => obj.tipos.Contains("postal_code"))?.nomeCompleto,
                    estadoNome = endereco.componentes.FirstOrDefault(obj => obj.tipos.Contains("administrative_area_level_1"))?.nomeCompleto,
                    estadoSigla = endereco.componentes.FirstOrDefault(obj => obj.tipos.Contains("administrative_area_level_1"))?.nomeAbreviado,
                    logradouro = endereco.tipos.Contains("street_address") ? endereco.componentes.FirstOrDefault(obj => obj.tipos.Contains("route"))?.nomeCompleto : endereco.componentes.FirstOrDefault(obj => obj.tipos.Contains("establishment"))?.nomeCompleto,
                    municipio = endereco.componentes.FirstOrDefault(obj => obj.tipos.Contains("administrative_area_level_2"))?.nomeCompleto,
                    paisNome = endereco.componentes.FirstOrDefault(obj => obj.tipos.Contains("country"))?.nomeCompleto,
                    paisSigla = endereco.componentes.FirstOrDefault(obj => obj.tipos.Contains("country"))?.nomeAbreviado,
                };
                this.Endereco = enderecoRetorno;
                return enderecoRetorno;
            }
            else
            {
                // A non-success status also clears the stored address, so nothing from an earlier
                // call remains.
                this.Endereco = null;
                return null;
            }
        }
    }
}
