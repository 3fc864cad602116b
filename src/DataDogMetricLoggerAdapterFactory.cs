/*
 * Builds DataDog adapters from a string dictionary. Validate checks the required keys and the port
 * format first, throwing ArgumentException on the "parameters" argument. Create then reads the
 * values and passes them to the adapter constructor.
 */
using System;
using System.Collections.Generic;

namespace Gems.Metrics.DataDog
{
    /// <summary>
    /// Фабрика DataDogMetricLoggerAdapter-ов. Реализует IMetricLoggerAdapterFactory.
    /// </summary>
    public class DataDogMetricLoggerAdapterFactory : IMetricLoggerAdapterFactory
    {
        /// <summary>
        /// Создаёт DataDogMetricLoggerAdapter по параметрам.
        /// </summary>
        public IMetricLoggerAdapter Create(IDictionary<string, string> parameters)
        {
            // Validation runs first, so the int.Parse below cannot fail on format or overflow.
            Validate(parameters);
            var statsdPort = int.Parse(parameters["statsdPort"]);
            // The prefix is optional: when the key is absent, an empty string is used. The server
            // name is passed on unchecked, even if it is empty.
            return new DataDogMetricLoggerAdapter(parameters["statsdServerName"], statsdPort, parameters.ContainsKey("prefix") ? parameters["prefix"] : string.Empty);
        }

        /// <summary>
        /// Проверяет корректность переданных параметров.
        /// </summary>
        private void Validate(IDictionary<string, string> parameters)
        {
            if (!parameters.ContainsKey("statsdServerName"))
            {
                throw new ArgumentException("Должен быть задан параметр с ключом statsdServerName.", "parameters");
            }

            if (!parameters.ContainsKey("statsdPort"))
            {
                throw new ArgumentException("Должен быть задан параметр с ключом statsdPort.", "parameters");
            }

            // Only Int32 parsing is checked, so a value such as "-1" or "70000" passes here.
            if (!int.TryParse(parameters["statsdPort"], out _))
            {
                throw new ArgumentException("Значение ключа statsdPort не может быть приведено к Int32.", "parameters");
            }
        }
    }
}
