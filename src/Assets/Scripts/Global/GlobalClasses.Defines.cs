/*
 * Stores steps as a byte list; To/FromDecompressedStep share the list itself, while Clone copies
 * it.
 */
using System.Collections.Generic;

 public class StepData {
    public List<byte> m_steps = new List<byte>();

    public StepData() {
    }
    
    public List<byte> ToDecompressedStep() {
        return m_steps;
    }

    public void FromDecompressedStep(List<byte> steps) {
        m_steps = steps;
    }

    public StepData Clone() {
        return new StepData { m_steps = new List<byte>(m_steps) };
    }
}
