using System.Text;

// Items on EscapeButtonHandler's back stack; the top one gets the back button.
public interface IEscapeBackable {
    void EscapeButtonAction();
}

// Panes that the showcase swipe steps through cars on (change is +1 or -1).
public interface ICarChanger {
    void ChangeCar(int change);
}

// Writes itself into a save string; returns the builder it was given.
public interface IAppendable {
    StringBuilder AppendTo(StringBuilder builder);
}
