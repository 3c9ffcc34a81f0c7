/*
 * Empty class holding nothing but a parameterless constructor.
 */
using System;
namespace RenlaLor.Data
{
  class Enum
  {
    public Enum()
    {
    }
  }
}
