namespace BrineVex.Packets { }
