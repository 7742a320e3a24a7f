Sub Main
    Debug.Print "Hello from FendaLin Basic"
    Debug.Print "The sample has run"
End Sub
