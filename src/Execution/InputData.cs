/*
 * Holds one batch of input: an input type, a time and time step, and a sample list that both
 * constructors start empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace FendaVia.ICM.Execution
{
  public class InputData
  {
    public InputData()
    {
      Datas = new List<ICMSample>();
    }

    public InputData(InputType inputType)
      : this()
    {
      InputType = inputType;
    }

    public TimeSpan TimeStep { get; set; }

    public InputType InputType { get; set; }

    public DateTime Time { get; set; }

    public List<ICMSample> Datas { get; set; }
  }
}
