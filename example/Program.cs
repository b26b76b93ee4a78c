// The start: builds level 0 "Menu", runs it, and reads the host's commands from standard input.
using System;

Host.Start();
string line;
while ((line = Console.ReadLine()) != null) Host.Run(line);
