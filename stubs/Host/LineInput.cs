// Stand-in for the host CAD program itself: its command line's input. Standard input is read on a
// thread of its own; the UI thread takes each line from here, and a prompt waiting for its answer lets
// window messages run meanwhile.
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Host
{
  class LineInput : TextReader
  {
    readonly Queue<string> m_lines = new Queue<string>();
    readonly ThreadStart m_arrived;
    bool m_ended;
    int m_prompts; // prompts waiting for their answer: the next line is theirs

    // `arrived` is called after each line and at the end of input (on the reading thread), and after a
    // prompt has its answer.
    public LineInput(TextReader input, ThreadStart arrived)
    {
      m_arrived = arrived;
      new Thread(() =>
      {
        string line;
        do
        {
          line = input.ReadLine();
          lock (m_lines)
          {
            if (line == null)
              m_ended = true;
            else
              m_lines.Enqueue(line);
          }
          arrived();
        }
        while (line != null);
      }) { IsBackground = true }.Start();
    }

    // False while no line has come or a prompt waits; else true with the next line, or null at the end
    // of input.
    public bool TryReadLine(out string line)
    {
      line = null;
      return m_prompts == 0 && Take(out line);
    }

    bool Take(out string line)
    {
      lock (m_lines)
      {
        line = m_lines.Count > 0 ? m_lines.Dequeue() : null;
        return line != null || m_ended;
      }
    }

    // A prompt (of a command, or of a window) waits for its answer: window messages run meanwhile.
    public override string ReadLine()
    {
      string line;
      m_prompts++;
      try
      {
        while (!Take(out line))
        {
          Application.DoEvents();
          Thread.Sleep(10);
        }
      }
      finally
      {
        m_prompts--;
      }
      m_arrived();
      return line;
    }
  }
}
