/*
 * Pairs an input category with the InputData to import; both can be changed after construction.
 */
using FendaVia.ICM.Execution;

namespace FendaVia.ICM
{
    public class ImportInputDatas
    {
        public ImportInputDatas(InputType type, InputData inputToImport)
        {
            this.Type = type;
            this.InputToImport = inputToImport;
        }

        public InputType Type { get; set; }

        public InputData InputToImport { get; set; }
    }
}
