// Stands in for the GarreToProtoSharp library; the scripts only import its namespace.
namespace GarreToProtoSharp { }
