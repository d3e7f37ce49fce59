namespace WelriTia.TOMWrapper {
}
