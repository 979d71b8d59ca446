/*
 * Tracks progress toward a maximum value and raises UpdatePercentage each time the rounded
 * percentage has advanced by the configured step. Callers either add increments directly or pass
 * absolute phase values through AddToCurrentPhase, which turns them into increments.
 */
namespace TallaLin.Util
{
    class ProgressValue
    {
        public delegate void UpdatePercentageDelegate(int perc);

        public event UpdatePercentageDelegate UpdatePercentage;

        int _MaxValue;
        int _CurrentValue;
        int _LastPerc;
        int _PercInc;
        int _LastPhaseValue;
        
        public ProgressValue(int max_value, int perc_inc)
        {
            _CurrentValue = 0;
            _LastPerc = 0;
            _LastPhaseValue = 0;
            _MaxValue = max_value;
            _PercInc = perc_inc;
        }

        public int CurrentValue
        {
            get { return _CurrentValue; }
            set { _CurrentValue = value; }
        }

        public int LastPhaseValue
        {
            get { return _LastPhaseValue; }
            set { _LastPhaseValue = value; }
        }

        public int CurrentPercentage
        {
            get 
            {
                // Rounds to the nearest percent and caps it at 100: 37 out of 200 gives 18.5 +
                // 0.5, which is 19.
                float val = (float)_CurrentValue / (float)_MaxValue;
                val *= 100.0f;
                val += 0.5f;
                int perc = (int)val;
                if (perc > 100)
                    perc = 100;
                return perc; 
            }
        }

        public void AddToCurrentValue(int add)
        {
            _CurrentValue += add;
            // A step of 0 or less turns off the event.
            if (_PercInc > 0)
            {
                int perc = CurrentPercentage;
                // At most one step fires per call, and the event reports _LastPerc rather than the
                // true percentage. With a step of 10, a jump from 0 to 35 reports 10, and later
                // calls catch up.
                if (perc - _LastPerc >= _PercInc)
                {
                    _LastPerc += _PercInc;
                    OnUpdatePercentage();
                }
            }
        }

        public void AddToCurrentPhase(int phase_value)
        {
            // Phase values are absolute: 30 followed by 50 adds 20.
            int add = phase_value - _LastPhaseValue;
            _LastPhaseValue = phase_value;
            AddToCurrentValue(add);
        }

        void OnUpdatePercentage()
        {
            if (UpdatePercentage != null)
            {
                UpdatePercentage(_LastPerc);
            }
        }
    }
}
